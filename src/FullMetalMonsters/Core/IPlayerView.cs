/*
 * A player's view: mostly write-only setters for movement amounts, state flags and status-effect
 * durations, plus transforms for weapon slots, the rider and ability dummies. It extends IView,
 * declares the same AttachTransform and Displace members as ICameraTarget, and its
 * SetSpeedMultiplier has the same signature as the one on IPlayerPhysic. A sound consumer can be
 * attached through SoundConsumer.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public interface IPlayerView:IView
    {
        float ForwardAmount { set; }
        float TurnAmount { set; }
        float DistanceToGround { set; }
        float StrafeAmount { set; }
        bool IsGrounded { set; }
        bool IsStrafing { set; }
        bool IsFlying { set; }
        bool HasFlying { set; }
        bool IsDead { get; set; }
        bool InHangar { get; set; }
        float Jump { set; }
        int AbilityCode { set; }

        List<Transform> Slots { get; }
        Transform RiderSlot { get; }

        bool IsBite { get; set; }
        /// <summary>
        /// Looks up a transform by an AbilitiesMask value.
        /// </summary>
        Transform GetAbilityDummy(AbilityState.AbilitiesMask ability);
        Transform AttachTransform { get; }
        Vector3 Displace { get; }
        float StunDuration { set; }
        float RootDuration { set; }
        float SilenceDuration { set;}
        float StealthDuration { set; }
        float ReflectDuration { set; }
        float MovementSpeed { get; set; }
        Vector3 MovementControls { get; set; }
        ISoundConsumer SoundConsumer { get; set; }

        void SetSpeedMultiplier(float speedMultiplier, float speedRunMultiplier, float speedBirdWalkMultiplier);
    }
}
