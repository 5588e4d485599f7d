// Stand-in for the Unity engine's Random (UnityEngine): a working pseudo-random source on System.Random.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        public static float value
        {
            get
            {
                lock (Source)
                {
                    // Never 1, unlike Unity's value, whose range includes 1.
                    return (float)Source.NextDouble();
                }
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            lock (Source)
            {
                return Source.Next(minInclusive, maxExclusive);
            }
        }
    }
}
