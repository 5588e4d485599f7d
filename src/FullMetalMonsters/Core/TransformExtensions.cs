using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Hierarchy helpers: reset a local transform and find descendants by name.
    /// </summary>
    public static class TransformExtensions
    {
        public static void Reset(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Depth-first, the transform itself first; null when no name matches.
        /// </summary>
        public static Transform FindChildByName(this Transform transform, string name)
        {
            if (transform.name == name)
            {
                return transform;
            }

            for (var i = 0; i < transform.childCount; i++)
            {
                var found = transform.GetChild(i).FindChildByName(name);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// Every descendant whose name contains the given text, depth-first.
        /// </summary>
        public static List<Transform> FindChildByContainment(this Transform transform, string text)
        {
            var result = new List<Transform>();
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if (child.name.Contains(text))
                {
                    result.Add(child);
                }

                result.AddRange(child.FindChildByContainment(text));
            }

            return result;
        }
    }
}
