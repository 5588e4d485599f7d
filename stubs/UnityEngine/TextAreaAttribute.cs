// Stand-in for the Unity engine's TextArea attribute (UnityEngine): inspector metadata only.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }
}
