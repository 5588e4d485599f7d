/*
 * Owns the local player's PlayerInput. It creates one through the factory when a controlled player
 * appears, drops it when that player is gone, and ticks it each update with the local player tick.
 * The constructor calls Begin to join the simulation update queue, and End leaves it.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class PlayerInputService : Service, IUpdatable
    {
        [Inject] private GameState _state;
        
        private UpdateService _update;
        private IMatch _match;
        private PlayerInput _inputGenerator;

        [Inject] protected PlayerInput.Factory _inputFactory;
        
        public int UpdateQueue => -3;
        public System.Collections.Generic.LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
        public PlayerInput Input => _inputGenerator;

        [Inject]
        public PlayerInputService(SimulationUpdateService update, IMatch match, PlayerInput.Factory inputFactory)
        {
            _update = update;
            _match = match;
            _inputFactory = inputFactory;
            Begin();
        }

        public override void Begin()
        {
            base.Begin();
            _update.AddToUpdateQueue(this);
        }

        public override void End()
        {
            base.End();
            _update.RemoveFromUpdateQueue(this);
        }

        #region IUpdatable

        public void DoUpdate(float delta)
        {
            PlayerState state = _match.GetPlayerControlled();

            if (_inputGenerator == null && state != null)
            {
                // Created only once a controlled state exists, so the new instance's constructor
                // can seed its rotation from that state.
                _inputGenerator = _inputFactory.Create();
            }

            if (state == null && _inputGenerator != null)
            {
                // Dropping the instance means a later player gets a fresh one, with the lock
                // cleared and rotation reseeded.
                _inputGenerator = null;
            }
            _inputGenerator?.Update(_state.LocalPlayerTick);
        }

        #endregion
    }
}
