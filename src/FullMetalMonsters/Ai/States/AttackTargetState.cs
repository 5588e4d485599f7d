/*
 * Bot state that picks an enemy, keeps moving to random points within attack range of it and
 * attacks it every tick. Entering chooses the best enemy, and the state fails through
 * StateFailedEvent once the target is gone, has no player state or has no health left. Every 15 to
 * 29 ticks it checks whether the target can still be aimed at and, if not, switches to the first
 * enemy in weapon range that can be.
 */
using FullMetalMonsters.Ai.Events;
using FullMetalMonsters.Core;
using UnityEngine;
using Random = System.Random;

namespace FullMetalMonsters.Ai.States
{
    class AttackTargetState : BaseBotState
    {
        private Player _target;
        private Vector3? _destination;
        /// <summary>
        /// Counts update ticks until the next aim check; the integer Random.Range excludes 30.
        /// </summary>
        private int _tickToUpdateTarget;

        public AttackTargetState(BotData data) : base(data)
        {
        }

        public override void Exit()
        {
            base.Exit();
            _target = null;
        }

        public void CommandAttack(byte targetId)
        {
            // If no enemy has this id the target is null, the bot moves near its own position and
            // the next Update fails the state.
            _target = this.FindEnemy(u => u.InstanceId == targetId);
            MoveRandomPoint();
            _tickToUpdateTarget = UnityEngine.Random.Range(15, 30);
        }

        public void CommandAttack()
        {
            _target = this.FindBestEnemy();
            if (_target != null)
            {
                MoveRandomPoint();
            }

            _tickToUpdateTarget = UnityEngine.Random.Range(15, 30);
        }

        private void MoveRandomPoint()
        {
            var addition = _target != null
                ? _target.transform.position
                : Position;
            
            // The destination lies between MinAttackRange and MaxAttackRange around the target, or
            // around the bot itself when there is no target.
            _destination = this.SelectPoint(addition, Settings.MinAttackRange, Settings.MaxAttackRange); 
            Move(_destination);
        }

        protected override void Update(float deltaTime, IFsmEventRouter eventRouter)
        {   
            if (_target == null || this.GetPlayerState(_target) == null || this.GetPlayerState(_target).Hp <= 0)
            {
                _target = null;
                eventRouter.Raise(new StateFailedEvent());
            }
            else if (!IsMoving || !_destination.HasValue ||
                (_target.transform.position - _destination.Value).magnitude > Settings.MaxAttackRange)
            {
                // A new point is chosen when the bot has stopped, has no destination, or the
                // target is more than MaxAttackRange from the destination.
                MoveRandomPoint();
            }
            else
            {
                Move(_destination);    
            }

            _tickToUpdateTarget--;

            if (_tickToUpdateTarget <= 0)
            {
                _tickToUpdateTarget = UnityEngine.Random.Range(15, 30);
                if (!CanAimAt(_target))
                {
                    var t = FindAimableEnemyId();
                    // Zero is the not-found value from FindAimableEnemyId, so nothing is
                    // retargeted when no enemy can be aimed at.
                    if (t != 0)
                    {
                        CommandAttack(t);
                    }
                }
            }

            Attack(_target);
        }

        public override void Enter()
        {
            base.Enter();
            Move(null);
            CommandAttack();
        }

        byte FindAimableEnemyId()
        {
            var maxRange = Player.Weapons.MaxRange;
            var position = Position;
            var enemy = this.FindEnemy(u => u.DistToPoint(position) < maxRange && CanAimAt(u));
            return enemy == null ? (byte)0 : enemy.InstanceId;
        }
    }
}
