// Stand-in for the Unity engine's ColorUtility (UnityEngine): colour to HTML hex text, working.
using System;

namespace UnityEngine
{
    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color)
        {
            return Channel(color.r) + Channel(color.g) + Channel(color.b);
        }

        private static string Channel(float v)
        {
            return ((int)Math.Round(Math.Clamp(v, 0f, 1f) * 255f)).ToString("X2");
        }
    }
}
