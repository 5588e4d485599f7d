/*
 * Loads assets by key and frees unused assets. The synchronous path calls Resources.Load directly,
 * and the asynchronous path is delegated to the injected resource factory. Unloading runs as a
 * coroutine whose stored handle lets only one unload run at a time.
 */
using System.Collections;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class ResourceFolderManager : Service, IResourceManager
    {
        private readonly CoroutineRunner _coroutineRunner;
        private readonly IResourceFactory _resourceFactory;

        private Coroutine _unloadCoroutine;

        public ResourceFolderManager(CoroutineRunner coroutineRunner, IResourceFactory resourceFactory)
        {
            _coroutineRunner = coroutineRunner;
            _resourceFactory = resourceFactory;
        }

        /// <summary>
        /// The referrer argument is not used by either load method.
        /// </summary>
        public IPromise<Object> LoadResourceAsync(string key, GameObject refferer)
        {
            return _resourceFactory.Load<Object>(key);
        }

        public Object LoadResourceSync(string key, GameObject refferer)
        {
            return Resources.Load(key);
        }

        public void UnloadAll()
        {
            // A call made while an unload is still running is ignored, not queued.
            if (_unloadCoroutine != null)
            {
                return;
            }

            _unloadCoroutine = _coroutineRunner.Start(UnloadCoroutine());
        }

        private IEnumerator UnloadCoroutine()
        {
            yield return Resources.UnloadUnusedAssets();
            // Clearing the handle after the unload completes lets the next UnloadAll start a new
            // one.
            _unloadCoroutine = null;
        }
    }
}
