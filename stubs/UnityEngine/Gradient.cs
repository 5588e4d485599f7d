// Stand-in for the Unity engine's Gradient (UnityEngine): the default gradient, white over its whole range.
using System;

namespace UnityEngine
{
    [Serializable]
    public class Gradient
    {
        public Color Evaluate(float time)
        {
            return Color.white;
        }
    }
}
