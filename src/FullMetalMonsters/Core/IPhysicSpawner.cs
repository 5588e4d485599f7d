/*
 * Two contracts for player movement physics. IPhysicSpawner creates an IPlayerPhysic for a Player
 * given its DinoMovementType. IPlayerPhysic wraps a Rigidbody, is initialised from the dino
 * config, config service and match settings, and takes movement input, ability toggles, equipped
 * weapons per slot, impulses and speed multipliers. It receives its view and
 * SimulationUpdateService by injection and is advanced by DoUpdate.
 */
using FullMetalMonsters.Configs;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public interface IPhysicSpawner
    {
        /// <summary>
        /// The parameter named isFlying is a DinoMovementType value, not a bool.
        /// </summary>
        IPlayerPhysic SpawnPhysic(Player player, DinoMovementType isFlying);
    }
    public interface IPlayerPhysic
    {
        Rigidbody Body { get; }
        /// <summary>
        /// TargetingEnabled is write-only; this interface gives no way to read it back.
        /// </summary>
        bool TargetingEnabled { set; }
        bool IsFlying { get; set; }
        bool IsGrounded { get; }
        bool InHangar { get; set; }
        void DoUpdate(float delta);
        void ApplyInput(Vector3 moveDirection, Vector3 viewDirection, bool isStrafe);
        void Init(Meta.Shared.DinoInstance config, ConfigService configService, MatchSettings matchSettings);
        float Size { get; }
        void SetAbility(AbilityState.AbilitiesMask abilityType, bool active);
        void EquipSlot(int index, IWeaponModel equip);
        void InjectView(IPlayerView view);
        void InjectSimulationUpdateService(SimulationUpdateService simulationUpdate);
        /// <summary>
        /// Both override setters take a nullable bool that defaults to null, so calling them with
        /// no argument passes null.
        /// </summary>
        void SetGroundedOverride(bool? isGrounded = null);
        void SetApplyRootMotion(bool? aplyRootMotion = null);

        void ApplyImpulse(Vector3 force);

        void SetSpeedMultiplier(float speedMultiplier, float speedRunMultiplier, float speedBirdWalkMultiplier);
    }

}
