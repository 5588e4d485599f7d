/*
 * Promise-based loading, instantiation and destruction of Unity objects by resource id. One
 * Instantiate overload also takes a default value of the same type.
 */
using RSG;
using UnityEngine;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.Core
{
    public interface IResourceFactory
    {
        IPromise<T> Load<T>(string resourceId) where T : Object;
        IPromise<T> Instantiate<T>(string resourceId) where T : Object;
        IPromise<T> Instantiate<T>(string resourceId, T defaultValue) where T : Object;
        void Destroy<T>(T resource) where T : Object;
    }
}
