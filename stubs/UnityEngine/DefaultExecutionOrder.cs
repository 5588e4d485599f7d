// Stand-in for the Unity engine's DefaultExecutionOrder attribute (UnityEngine): lower order wakes first in a loaded scene.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; }
    }
}
