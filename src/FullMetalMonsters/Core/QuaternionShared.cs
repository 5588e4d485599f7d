using System;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// A plain rotation for the configs that the match server reads, with the engine's axis and
    /// angle conventions.
    /// </summary>
    [Serializable]
    public struct QuaternionShared
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        /// <summary>
        /// The yaw in degrees, 0 to 360, as the engine's eulerAngles.y gives it.
        /// </summary>
        public float QuatToEulerY()
        {
            var yaw = Math.Atan2(2.0 * (X * Z + W * Y), 1.0 - 2.0 * (X * X + Y * Y)) * 180.0 / Math.PI;
            return (float) (yaw < 0 ? yaw + 360.0 : yaw);
        }
    }
}
