/*
 * Loads Unity resources asynchronously and instantiates them through the Zenject container. Load
 * starts Resources.LoadAsync and hands the request to a coroutine on CoroutineRunner. That
 * coroutine reports progress on the promise each frame and resolves it once the request is done.
 * Both Instantiate overloads chain on Load and pick the container call by the loaded object's
 * kind, so injection runs on prefabs. The defaultValue overload also registers IDisposable
 * instances with DisposableManager and falls back to defaultValue on failure; the other overload
 * logs the failure and yields default.
 */
using System;
using System.Collections;
using RSG;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core
{
    class ResourceFactory: IResourceFactory
    {
        private readonly CoroutineRunner _coroutineRunner;
        private readonly DiContainer _container;
        
        [Inject]
        public ResourceFactory(CoroutineRunner coroutineRunner, DiContainer container)
        {
            _coroutineRunner = coroutineRunner;
            _container = container;
        }
        
        public IPromise<T> Load<T>(string resourceId) where T : UnityEngine.Object
        {
            var promise = new Promise<T>();
            ResourceRequest resourceRequest = Resources.LoadAsync<T>(resourceId);
            // The promise is returned before the load finishes, so callers continue through Then.
            _coroutineRunner.Start(Coroutine(resourceRequest, promise));
            return promise;
        }

        public void Destroy<T>(T resource) where T : UnityEngine.Object
        {
            UnityEngine.Object.Destroy(resource);
        }

        public IPromise<T> Instantiate<T>(string resourceId) where T: UnityEngine.Object
        {
            return Load<T>(resourceId)
                .Then(prefab =>
                {
                    return new Promise<T>((resolver, rejecter) =>
                    {
                        // GameObject prefabs and components go through the container so their
                        // injections run; any other asset type is cloned with plain
                        // Object.Instantiate.
                        if(prefab is GameObject)
                            resolver(_container.InstantiatePrefab(prefab) as T);
                        else if(prefab is Component)
                            resolver(_container.InstantiatePrefabForComponent<T>(prefab));
                        else
                            resolver(UnityEngine.Object.Instantiate<T>(prefab));
                    }); 
                })
                .Catch(e =>
                {
                    // Logs the failure and turns it into a default result, so the chain continues
                    // instead of staying rejected.
                    Debug.LogErrorFormat("Can not load resource {0}", resourceId);
                    Debug.LogException(e);
                    return default;
                });
        }
        
        public IPromise<T> Instantiate<T>(string resourceId, T defaultValue) where T: UnityEngine.Object
        {
            return Load<T>(resourceId)
                .Then(prefab =>
                {
                    return new Promise<T>((resolver, rejecter) =>
                    {
                        T instance;
                        if(prefab is GameObject)
                            instance = _container.InstantiatePrefab(prefab) as T;
                        else if (prefab is Component)
                            instance = _container.InstantiatePrefabForComponent<T>(prefab);
                        else
                            instance = UnityEngine.Object.Instantiate<T>(prefab);
                        // The caller receives the instance before it is registered with
                        // DisposableManager.
                        resolver(instance);
                        
                        // Registers the new instance with DisposableManager.
                        if (instance is IDisposable)
                            _container.Resolve<DisposableManager>().Add(instance as IDisposable);
                    });
                })
                .Catch(e =>
                {
                    // Failures fall back to defaultValue without logging.
                    return defaultValue;
                });
        }

        private IEnumerator Coroutine<T>(ResourceRequest operation, Promise<T> promise) where T: UnityEngine.Object
        {
            ResourceRequest op = operation;
            // Progress is reported only while the request is not done, so the last value reported
            // may be below 1.
            while (!op.isDone)
            {
                promise.ReportProgress(op.progress);
                yield return null;
            }

            // The as cast gives null if the asset is missing or is not a T, and Load resolves with
            // that null rather than rejecting.
            promise.Resolve(op.asset as T);
        }
    }
}
