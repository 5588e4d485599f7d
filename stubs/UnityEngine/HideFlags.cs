// Stand-in for the Unity engine's HideFlags (UnityEngine): editor visibility flags, kept as a value only.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1
    }
}
