// Stand-in for the Unity engine's LayerMask (UnityEngine): layer names and bit masks, working; a name not seen before gets the next free user layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly List<string> Names = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "Collision", "EnemyDamage", "AllyDamage", "EnemyShield", "AllyShield", "Targeting", "Corpse", "HangarInvisible"
        };

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        public static int NameToLayer(string layerName)
        {
            lock (Names)
            {
                var index = Names.IndexOf(layerName);
                if (index >= 0)
                {
                    return index;
                }
                if (string.IsNullOrEmpty(layerName) || Names.Count >= 32)
                {
                    return -1;
                }
                // Unity gives -1 for an unknown name; this stub appends it instead, so the first
                // new name gets layer 16, the next 17, and so on up to 31.
                Names.Add(layerName);
                return Names.Count - 1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            var mask = 0;
            foreach (var layerName in layerNames)
            {
                var layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
