/*
 * Lazily loads and caches one instance per config type T. It tries a fixed path under Resources,
 * then the first T found under Resources/Configs, and finally creates an empty in-memory instance.
 */
using System.Linq;
using UnityEngine;

namespace FullMetalMonsters
{
    public abstract class ConfigScriptableObject<T> : ScriptableObject where T : ScriptableObject
    {
        /// <summary>
        /// A static field in a generic class is separate for each closed type, so each T keeps its
        /// own cache.
        /// </summary>
        private static T instance;

        public static T Load()
        {
            if (instance == null)
            {
                instance = Resources.Load<T>("Assets/Resources/Configs/" + typeof(T).Name + ".asset");
                if (instance == null)
                {
                    instance = Resources.LoadAll<T>("Configs").FirstOrDefault();
                    if (instance == null)
                    {
                        instance = CreateInstance<T>();
                    }
                }
            }

            return instance;
        }
    }
}
