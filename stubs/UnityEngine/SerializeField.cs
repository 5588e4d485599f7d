// Stand-in for the Unity engine's SerializeField attribute (UnityEngine): marks a non-public field as serialized (prefab clones copy it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
