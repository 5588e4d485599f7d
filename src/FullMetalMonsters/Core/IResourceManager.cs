/*
 * Loads Unity objects by key on behalf of a referring GameObject, either synchronously or as a
 * promise, and can unload everything at once.
 */
using System;
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.Core
{
    public interface IResourceManager
    {
        [Obsolete("Its preferable to use Async version of this method")]
        Object LoadResourceSync(string key, GameObject refferer);

        IPromise<Object> LoadResourceAsync(string key, GameObject refferer);

        void UnloadAll();
    }
}
