// Stand-in for the Unity engine's DisallowMultipleComponent attribute (UnityEngine): editor metadata only.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }
}
