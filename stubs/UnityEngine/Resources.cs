// Stand-in for the Unity engine's Resources (UnityEngine): text files from RootPath and prefabs registered by the start program, working.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string RootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Register(string path, Func<Object> build)
        {
            builders[path] = build;
            loaded.Remove(path);
        }

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return As<T>(Find(path));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var result = new List<T>();
            string prefix = path.TrimEnd('/') + "/";
            foreach (string key in new List<string>(builders.Keys))
            {
                T found = key.StartsWith(prefix, StringComparison.Ordinal) ? As<T>(Find(key)) : null;
                if (found != null)
                {
                    result.Add(found);
                }
            }
            string folder = Path.Combine(RootPath, path);
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    T found = As<T>(Find(Path.Combine(path, Path.GetFileNameWithoutExtension(file)).Replace('\\', '/')));
                    if (found != null && !result.Contains(found))
                    {
                        result.Add(found);
                    }
                }
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(Load<T>(path));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here: cached loads stay and the operation only completes next
            // frame, while Unity frees the assets that nothing references.
            return new AsyncOperation { doneFrame = Time.frameCount + 1 };
        }

        internal static void Reset()
        {
            builders.Clear();
            loaded.Clear();
        }

        private static Object Find(string path)
        {
            if (loaded.TryGetValue(path, out Object cached) && cached != null)
            {
                return cached;
            }
            Object result = null;
            if (builders.TryGetValue(path, out Func<Object> build))
            {
                Engine.buildingTemplate++;
                try
                {
                    result = build();
                }
                finally
                {
                    Engine.buildingTemplate--;
                }
            }
            else
            {
                string folder = Path.GetDirectoryName(Path.Combine(RootPath, path));
                string name = Path.GetFileName(path);
                if (Directory.Exists(folder) && name.Length > 0)
                {
                    foreach (string file in Directory.GetFiles(folder))
                    {
                        // A path that keeps its file extension also matches here, while Unity's
                        // Resources.Load needs the extension left out and returns null otherwise.
                        if (Path.GetFileName(file) == name || Path.GetFileNameWithoutExtension(file) == name)
                        {
                            result = new TextAsset(File.ReadAllBytes(file)) { name = name };
                            break;
                        }
                    }
                }
            }
            if (result != null)
            {
                loaded[path] = result;
            }
            return result;
        }

        private static T As<T>(Object found) where T : Object
        {
            if (found is T t)
            {
                return t;
            }
            if (typeof(Component).IsAssignableFrom(typeof(T)))
            {
                GameObject go = found as GameObject ?? (found as Component)?.gameObject;
                return go?.GetComponent<T>();
            }
            return typeof(T) == typeof(GameObject) ? (found as Component)?.gameObject as T : null;
        }
    }
}
