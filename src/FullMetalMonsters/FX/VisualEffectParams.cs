/*
 * Mutable settings object passed by reference through the effect code, so effects can change
 * Position, Direction, Velocity and Color on the caller's instance.
 */
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class VisualEffectParams
    {
        public float TimeToLive;
        public float BurstParticlesCountMultiplier = 1f;
        public Vector3 Position;
        public Vector3 DestinationPosition;
        public Vector3 Direction;
        public Vector3 Up;
        public Vector3 Velocity;
        public Vector3 Acceleration;
        public Color Color = Color.white;
        public Vector3 Size = Vector3.one;
        /// <summary>
        /// When true, emitted particles are tracked so they can be stopped or re-aimed by Id.
        /// </summary>
        public bool HoldLinks = false;
        public Transform TransformToAttach;
        /// <summary>
        /// 0 means unassigned; ComplexVisualEffect assigns one before playing instances.
        /// </summary>
        public uint Id = 0;

        /// <summary>
        /// Velocity, Acceleration, Up and BurstParticlesCountMultiplier are not copied and keep
        /// their defaults; TransformToAttach is shared.
        /// </summary>
        public VisualEffectParams Clone()
        {
            return new VisualEffectParams
            {
                Color = this.Color,
                Size = this.Size,
                TimeToLive = this.TimeToLive,
                Position = this.Position,
                DestinationPosition = this.DestinationPosition,
                Direction = this.Direction,
                HoldLinks = this.HoldLinks,
                TransformToAttach = TransformToAttach,
                Id = Id
            };
        }
    }
}
