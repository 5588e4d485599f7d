// Stand-in for the Unity engine's ExecuteInEditMode attribute (UnityEngine): editor metadata only.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
