using UnityEngine;

namespace FullMetalMonsters.Core
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The first T on this object or its parents, active or not; null when none has one.
        /// </summary>
        public static T GetComponentInParentNew<T>(this GameObject gameObject) where T : Component
        {
            for (var t = gameObject.transform; t != null; t = t.parent)
            {
                var component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }

            return null;
        }
    }
}
