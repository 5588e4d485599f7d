using System;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// A plain vector for the state and configs that the match server shares with the client;
    /// converts both ways to the engine's Vector3.
    /// </summary>
    [Serializable]
    public struct Vector3Shared
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3Shared(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3 ToVector3()
        {
            return new Vector3(X, Y, Z);
        }

        public static float SqrDistance(Vector3Shared a, Vector3Shared b)
        {
            var dx = a.X - b.X;
            var dy = a.Y - b.Y;
            var dz = a.Z - b.Z;
            return dx * dx + dy * dy + dz * dz;
        }

        public static implicit operator Vector3(Vector3Shared value)
        {
            return value.ToVector3();
        }

        public static implicit operator Vector3Shared(Vector3 value)
        {
            return new Vector3Shared(value.x, value.y, value.z);
        }
    }
}
