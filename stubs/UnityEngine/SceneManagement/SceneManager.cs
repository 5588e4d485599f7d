// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement): loads a scene by running the builder registered under its name, working.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly List<Scene.State> loadedScenes = new List<Scene.State>();
        private static readonly List<Request> pending = new List<Request>();
        private static Scene.State activeScene;
        private static Scene.State dontDestroyScene;
        internal static Scene.State building;

        public static int sceneCount => loadedScenes.Count;

        internal static Scene.State DontDestroyScene => dontDestroyScene ?? (dontDestroyScene = new Scene.State { name = "DontDestroyOnLoad" });

        public static void Register(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(activeScene);
        }

        public static Scene GetSceneAt(int index)
        {
            return new Scene(loadedScenes[index]);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadSceneAsync(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered.");
                return null;
            }
            var request = new Request { name = sceneName, mode = mode, operation = new AsyncOperation() };
            pending.Add(request);
            return request.operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // Any name is queued here without checks, and a name with no loaded scene only
            // completes the operation. Unity returns null for a scene that is not loaded and
            // refuses to unload the last loaded scene.
            var request = new Request { name = sceneName, unload = true, operation = new AsyncOperation() };
            pending.Add(request);
            return request.operation;
        }

        internal static Scene.State SceneForNewObjects()
        {
            if (building != null)
            {
                return building;
            }
            if (activeScene == null)
            {
                activeScene = new Scene.State { name = "" };
                loadedScenes.Add(activeScene);
            }
            return activeScene;
        }

        internal static void ApplyPending()
        {
            while (pending.Count > 0)
            {
                Request request = pending[0];
                pending.RemoveAt(0);
                if (request.unload)
                {
                    loadedScenes.FindAll(s => s.name == request.name).ForEach(Unload);
                }
                else
                {
                    Load(request.name, request.mode);
                }
                request.operation.doneFrame = Time.frameCount;
            }
        }

        internal static void Reset()
        {
            builders.Clear();
            loadedScenes.Clear();
            pending.Clear();
            activeScene = null;
            dontDestroyScene = null;
            building = null;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                new List<Scene.State>(loadedScenes).ForEach(Unload);
                Time.levelLoadTime = Time.now;
            }
            var scene = new Scene.State { name = sceneName };
            loadedScenes.Add(scene);
            if (activeScene == null)
            {
                activeScene = scene;
            }
            building = scene;
            try
            {
                builders[sceneName]();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                building = null;
            }
            Engine.WakeQueued();
        }

        private static void Unload(Scene.State scene)
        {
            foreach (GameObject root in new Scene(scene).GetRootGameObjects())
            {
                Engine.DestroyNow(root);
            }
            scene.loaded = false;
            loadedScenes.Remove(scene);
            if (activeScene == scene)
            {
                activeScene = loadedScenes.Count > 0 ? loadedScenes[0] : null;
            }
        }

        private sealed class Request
        {
            public string name;
            public LoadSceneMode mode;
            public bool unload;
            public AsyncOperation operation;
        }
    }
}
