/*
 * Implements IResourceFactory with Resources.Load and Object.Instantiate. Unlike ResourceFactory,
 * it gives instances no container injection.
 */
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Loads and instantiates resources synchronously, without a container; the promises are
    /// already settled when returned.
    /// </summary>
    public class ImmediateFactory : IResourceFactory
    {
        public IPromise<T> Load<T>(string resourceId) where T : Object
        {
            return Promise<T>.Resolved(Resources.Load<T>(resourceId));
        }

        public IPromise<T> Instantiate<T>(string resourceId) where T : Object
        {
            return Load<T>(resourceId).Then(prefab => Promise<T>.Resolved(Object.Instantiate(prefab)));
        }

        /// <summary>
        /// A missing resource yields defaultValue instead of an instance; the one-argument
        /// Instantiate has no such fallback.
        /// </summary>
        public IPromise<T> Instantiate<T>(string resourceId, T defaultValue) where T : Object
        {
            var prefab = Resources.Load<T>(resourceId);
            return Promise<T>.Resolved(prefab != null ? Object.Instantiate(prefab) : defaultValue);
        }

        public void Destroy<T>(T resource) where T : Object
        {
            // Unity's Object.Destroy defers the actual destruction until after the current Update
            // loop.
            Object.Destroy(resource);
        }
    }
}
