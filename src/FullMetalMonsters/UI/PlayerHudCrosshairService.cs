/*
 * Updates the HUD crosshair each tick from the controlled player's sampled input. The crosshair is
 * enabled only while a player is controlled. The aimed target id is read from the input sample at
 * the local player tick, and a nonzero id marks the crosshair as targeting and fully locked. When
 * the input service reports a target lock and the target is found among the game state players,
 * the crosshair moves onto the target's aim point projected to the screen. Otherwise it is
 * recentred.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;
using Player = FullMetalMonsters.Core.Player;

namespace FullMetalMonsters.UI
{
    public class PlayerHudCrosshairService : UpdatableService
    {
        private readonly IMatch _match;
        private readonly GameState _state;
        private readonly ICrosshairView _crosshair;
        private readonly ICameraController _cameraController;
        private readonly IInputSource _input;
        
        private readonly PlayerInputService _inputService;


        [Inject]
        public PlayerHudCrosshairService(IMatch match, GameState state, ICrosshairView crosshair, 
            ICameraController cameraController, IInputSource input, UpdateService update,
            PlayerInputService inputService) : base(update)
        {
            _match = match;
            _state = state;
            _crosshair = crosshair;
            _cameraController = cameraController;
            _input = input;
            _inputService = inputService;
            Begin();
        }

        private void UpdateCrosshair(PlayerState player)
        {
            // Casting to MonoBehaviour makes the check use Unity's overloaded null comparison.
            // That comparison also treats a destroyed component as null, so updates stop once the
            // view is gone.
            if ((MonoBehaviour)_crosshair == null)
                return;

            _crosshair.CrosshairEnabled =
                player != null;

            if (player != null)
            {
                var sampler = _state.Samplers.Find(sm => sm.Id == player.PlayerId);
                var input = sampler?.GetSample(_state.LocalPlayerTick)?.Data;
                
                // A missing sampler, sample or data all give 0, which is handled as no target.
                int target = input?.AimedTargetId ?? 0;
                

                if (target != 0)
                {
                    _crosshair.EnemyTargeted = true;
                    _crosshair.EnemyTargetLocked = true;
                    _crosshair.EnemyTargetLockedProgress = 1;
                    _crosshair.TargetOutOfRange = _inputService?.Input?.IsOutOfRange ?? false;
                }
                else
                {
                    _crosshair.EnemyTargeted = false;
                    _crosshair.EnemyTargetLocked = false;
                    _crosshair.EnemyTargetLockedProgress = 0;
                    _crosshair.TargetOutOfRange = false;
                }
                var target_pl = _state.Players.Find(pl => pl.InstanceId == target);
                
                if(_inputService.Input != null && _inputService.Input.IsTargetLocked && target_pl != null)
                {
                    var localPos = _cameraController.GetCamera().WorldToScreenPoint(target_pl.AimPoint);

                    // Screen points are measured from the bottom-left corner. Subtracting half the
                    // screen size makes them relative to the centre, and dividing by the parent's
                    // scale turns pixels into local units. For example, a width of 1280, a point x
                    // of 840 and a scale of 0.5 give a local x of 400.
                    _crosshair.Transform.localPosition = new Vector3(
                        (localPos.x - Screen.width / 2f) / _crosshair.Transform.parent.lossyScale.x,        
                        (localPos.y - Screen.height / 2f) / _crosshair.Transform.parent.lossyScale.y,
                        0);
                }
                else
                {
                    _crosshair.Transform.localPosition = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Passes null when no player is controlled. That disables the crosshair and skips the rest
        /// of the update.
        /// </summary>
        public override void DoUpdate(float delta)
        {
            UpdateCrosshair(_match.GetPlayerControlled());
        }

        public override int UpdateQueue => 1;
    }
}
