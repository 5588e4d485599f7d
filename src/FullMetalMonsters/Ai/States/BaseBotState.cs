/*
 * Serves as the base for bot states, turning a subclass's Move and Attack calls into the
 * MoveDirection, ViewDirection and Buttons that the bot's sampler reads through CreateSample. Each
 * frame DoUpdate adds to the time in state, runs the subclass's Update, steers along a NavMesh
 * path and then requests the regen ability. Paths are recomputed at most once per UpdatePathPeriod
 * while a destination is set. A failed recompute clears the destination, zeroes MoveDirection and
 * raises LostPathEvent. The Player is found by instance id in the game state and cached once
 * found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Ai.Events;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.Ai.States
{
    internal abstract class BaseBotState : IBotState, UI.IInputSource, UI.ITargetAimerSource
    {
        /// <summary>
        /// Bit mask holding only the "Walkable" area bit; every path query and position sample in
        /// this class uses it.
        /// </summary>
        protected static readonly int AreaMask = 1 << NavMesh.GetAreaFromName("Walkable");
        
        /// <summary>
        /// Reuses one NavMeshPath and a preallocated corner array across queries.
        /// GetCornersNonAlloc writes at most the array's length, so a path with more corners than
        /// maxPathPointsCount keeps only its first corners.
        /// </summary>
        private class PathHolder
        {
            public NavMeshPath Path { get; } = new NavMeshPath();
            private readonly int _maxPathPointsCount;
            private Vector3[] _array;
            private List<Vector3> _list;

            public List<Vector3> PathPoints => _list;

            public PathHolder(int maxPathPointsCount)
            {
                _maxPathPointsCount = maxPathPointsCount;

                _array = new Vector3[maxPathPointsCount];
                _list = new List<Vector3>(maxPathPointsCount);
            }

            /// <summary>
            /// The list is cleared before the result is checked, so a failed query always leaves
            /// PathPoints empty rather than holding the previous path.
            /// </summary>
            public bool Caclulate(Vector3 sourcePoint, Vector3 targetPoint)
            {
                var success = NavMesh.CalculatePath(sourcePoint, targetPoint, AreaMask, Path);
                _list.Clear();

                if (success)
                {
                    var count = Path.GetCornersNonAlloc(_array);
                    _list.AddRange(_array.Take(count));
                }

                return success;
            }

            /// <summary>
            /// Replaces the list with point0 followed by at most max minus one extra points; with a
            /// max of 5 and seven extra points, the list holds point0 and the first four.
            /// </summary>
            public void SetPath(Vector3 point0, params Vector3[] points)
            {
                _list.Clear();
                _list.Add(point0);
                for (int i = 0, count = Mathf.Min(points.Length, _maxPathPointsCount - 1); i < count; i++)
                    _list.Add(points[i]);
            }
        }


        public virtual Vector3 MoveDirection { get; private set; }
        public Quaternion ViewDirection { get; private set; }

        /// <summary>
        /// Seconds between path recomputes. Move sets the countdown to -1, so the next UpdatePath
        /// recomputes at once.
        /// </summary>
        private const float UpdatePathPeriod = 1f;
        /// <summary>
        /// Capacity of the corner buffer, so a computed path keeps at most five points.
        /// </summary>
        private const int MaxPathLength = 5;

        private readonly BotData _data;
        private readonly PathHolder _pathHolder = new PathHolder(MaxPathLength);

        private Player _currentTarget;

        public List<AbilityInputData> AbilitiesData { get; } = new List<AbilityInputData>();

        /// <summary>
        /// Subclasses set this to false to stop the dash, jump and sprint buttons being held while
        /// moving; the flight button ignores it.
        /// </summary>
        protected bool CanUseAbilities { get; set; } = true;

        /// <summary>
        /// Destination passed to Move; null means the bot does not steer.
        /// </summary>
        private Vector3? _targetPoint;
        /// <summary>
        /// Countdown to the next path recompute; it is decremented by the frame time in UpdatePath.
        /// </summary>
        private float _updatePathTime;
        /// <summary>
        /// Set by CalculatePath when the bot is within about 0.71 units (squared 0.5) of its own
        /// NavMesh projection.
        /// </summary>
        private bool _posSame;

        private Player _player;
        private RegenAbility _regenAbility;
        private readonly List<IAbility> _movementAbility = new List<IAbility>();
        private FlightAbility _flightAbility;

        /// <summary>
        /// The ability caches read Player.Abilities, so the player must already be in
        /// GameState.Players when a state is constructed.
        /// </summary>
        protected BaseBotState(BotData data)
        {
            _data = data;
            CacheHpAbility();
            CacheMovementAbilities();
        }

        public void SetRotation(Quaternion q)
        {
        }

        public Vector3 Position => Player.gameObject.transform.position;
        public Quaternion Rotation => Player.gameObject.transform.rotation;
        public InputData.ButtonsEnum Buttons { get; set; }
        public void ClearButtons()
        {
        }
        public bool IsOutOfRange => false;

        public PlayerState PlayerState => _data.PlayerState;

        /// <summary>
        /// Searches the players linearly for the matching InstanceId. A found player is cached,
        /// while a miss returns null and the search runs again on the next access.
        /// </summary>
        public Player Player
        {
            get
            {
                if (_player != null)
                    return _player;

                var id = _data.PlayerState.InstanceId;

                for (var i = 0; i < _data.GameState.Players.Count; i++)
                {
                    var item = _data.GameState.Players[i];
                    if (item.InstanceId != id)
                        continue;

                    return _player = item;
                }

                return _player = null;
            }
        }


        public BotSettingsConfigData Settings => _data.Config;
        public GameState GameState => _data.GameState;
        public List<Vector3> Path => _pathHolder.PathPoints;
        public Vector3? Destination => _targetPoint;
        public float TimeInState { get; private set; }

        /// <summary>
        /// Restarts the time-in-state clock and releases the Reserved button on every entry.
        /// </summary>
        public virtual void Enter()
        {
            TimeInState = 0f;
            Buttons = Buttons.Set(InputData.ButtonsEnum.Reserved, false);
        }

        public virtual void Exit()
        {
        }

        /// <summary>
        /// Update runs before UpdatePath so that a Move or Attack made this frame steers the bot in
        /// the same frame. The result of UpdatePath is not used here.
        /// </summary>
        public void DoUpdate(float deltaTime, [CanBeNull] IFsmEventRouter eventRouter)
        {
            TimeInState += deltaTime;
            Update(deltaTime, eventRouter);
            UpdatePath(deltaTime, eventRouter);
            UpdateHpAbilites();
        }

        protected abstract void Update(float deltaTime, [CanBeNull] IFsmEventRouter eventRouter);

        private void CacheHpAbility()
        {
            _regenAbility = this.GetAbility<RegenAbility>();
        }

        /// <summary>
        /// Requests regen while Hp is below half the configured Health; for example, Health 200 and
        /// Hp 99 request it. The button only changes when SetAbilityUse's random check passes.
        /// </summary>
        private void UpdateHpAbilites()
        {
            this.SetAbilityUse(_regenAbility, PlayerState.Hp < PlayerState.Config.GetData().Health * 0.5f);
        }


        /// <summary>
        /// The sampler is matched on PlayerId, not InstanceId. The new sample for the local tick
        /// latches this state as both its input source and its aim source.
        /// </summary>
        public void CreateSample()
        {
            if (_data.PlayerState == null)
                return;
            var sampler = _data.GameState.Samplers.Find(sm => sm.Id == _data.PlayerState.PlayerId);
            if (sampler == null)
                return;
            var sample = sampler.CreateSample(_data.GameState.LocalPlayerTick);
            sample.Latch(this, this, _data.PlayerState.InstanceId);
        }

        /// <summary>
        /// Shoot and alternative fire are released on every call, so firing comes only through the
        /// autofire properties that read _currentTarget.
        /// </summary>
        protected void Attack([CanBeNull] Player target)
        {
            Buttons = Buttons.Set(InputData.ButtonsEnum.Shoot, false);
            Buttons = Buttons.Set(InputData.ButtonsEnum.AlternativeFire, false);

            _currentTarget = target;
            if (_currentTarget != null && BotSettings.AllowBotFiring)
            {
                // Aim is measured from a point raised by the configured Height above the bot's
                // position to the target's AimPoint.
                var origin = Position + PlayerState.Config.GetData().Height * Vector3.up;
                var delta = _currentTarget.AimPoint - origin;
                var distance = delta.magnitude;
                // If the target is 20 or more away, or sits exactly at the origin point, a moving
                // bot keeps its previous ViewDirection and a stationary one takes its current
                // rotation.
                if (distance < 20 && distance > Mathf.Epsilon)
                    ViewDirection = Quaternion.LookRotation(delta, Vector3.up);
                else if (IsMoving && MoveDirection.sqrMagnitude > Mathf.Epsilon)
                {
                    var forwardDirection = Quaternion.LookRotation(MoveDirection, Vector3.up);
                }
                else
                    ViewDirection = Rotation;

                // Stun is requested while the target is closer than the ability's configured
                // Distance, subject to the same random check as every SetAbilityUse call.
                var stunAbility = this.GetAbility<StunAndDamageAbility>();
                if (stunAbility != null)
                {
                    this.SetAbilityUse<StunAndDamageAbility>(delta.magnitude < stunAbility.ConfigData.Distance);
                }
            }
            else
            {
                ViewDirection = Rotation;
            }
        }

        /// <summary>
        /// The autofire and aim flags depend only on having a target (and, for firing,
        /// AllowBotFiring); range is checked separately in AutoFireOverride.
        /// </summary>
        public bool IsAutofired => BotSettings.AllowBotFiring && _currentTarget != null;
        public bool IsBurstAutofire => BotSettings.AllowBotFiring && _currentTarget != null;
        public bool IsTargetAimed => _currentTarget != null;
        public bool IsTargetLocked => _currentTarget != null;

        public Vector3 AimingPosition => Vector3.zero;

        /// <summary>
        /// 0 stands for no target.
        /// </summary>
        public byte AimingTarget => _currentTarget != null ? _currentTarget.InstanceId : (byte) 0;

        /// <summary>
        /// Compares squared lengths to avoid a square root; for example, a MaxRange of 30 fires
        /// while the squared distance between aim points is under 900.
        /// </summary>
        public bool AutoFireOverride
        {
            get
            {
                if (!BotSettings.AllowBotFiring || _currentTarget == null)
                    return false;

                var range = Player.Weapons.MaxRange;
                return (_currentTarget.AimPoint - Player.AimPoint).sqrMagnitude < range * range;
            }
        }

        /// <summary>
        /// Matches on PlayerId, unlike the Player property, which matches on InstanceId.
        /// </summary>
        protected Player GetPlayer(byte id)
        {
            return GameState.Players.Find(u => u.PlayerId == id);
        }

        /// <summary>
        /// Rejects a target beyond weapon range first, then casts along the direction to it with
        /// BotFireMask. It returns true only when the id that TryToAimAt reports is the target's
        /// InstanceId, so anything else in the way fails the check; the friendly output is ignored.
        /// </summary>
        public bool CanAimAt([CanBeNull] Player target)
        {
            if (target == null)
                return false;
            var player = Player;
            if (player == null)
                return false;
            var delta = target.AimPoint - player.AimPoint;
            if (delta.sqrMagnitude > player.Weapons.MaxRange * player.Weapons.MaxRange)
                return false;
            var dir = Quaternion.LookRotation(delta);

            Utils.TryToAimAt(
                dir, 
                player.AimPoint,
                player.Weapons.MaxRange,
                out var foundId,
                out var friendly,
                Utils.BotFireMask,
                _data.GameState
            );

            return foundId == target.InstanceId;
        }

        /// <summary>
        /// The countdown of -1 forces a recompute. IsMoving is judged against the new destination:
        /// if that destination is farther than Size plus MinReachDistance, Move returns true and
        /// the next DoUpdate computes the path. Otherwise the path is computed now, with no event
        /// router, so a failure raises no LostPathEvent and only clears the destination. Move(null)
        /// just zeroes MoveDirection and returns true.
        /// </summary>
        protected bool Move(Vector3? position)
        {
            _targetPoint = position;
            _updatePathTime = -1f;

            if (IsMoving)
                return true;

            var success = UpdatePath(0, null);

            if (!success)
                _targetPoint = null;

            return success;
        }

        /// <summary>
        /// Releases the ability and UI buttons, drops the destination and target, zeroes
        /// MoveDirection and resets ViewDirection to the current rotation.
        /// </summary>
        protected void ClearInput()
        {
            Buttons = Buttons.Set(InputData.ButtonsEnum.PrimaryAbility, false);
            Buttons = Buttons.Set(InputData.ButtonsEnum.SecondaryAbility, false);
            Buttons = Buttons.Set(InputData.ButtonsEnum.UI, false);


            Move(null);
            Attack(null);
        }

        /// <summary>
        /// Follows the stored corner list. A corner within 1 unit (measured horizontally unless
        /// flying) is dropped and steering turns to the next one. It returns false only when a
        /// recompute fails, and in that case the movement ability buttons are left untouched for
        /// this frame.
        /// </summary>
        private bool UpdatePath(float dt, IFsmEventRouter eventRouter)
        {
            Quaternion DefaultRotation() => MoveDirection.sqrMagnitude > 0 ? Quaternion.LookRotation(MoveDirection, Vector3.up) : Rotation;

            // Steering needs both a destination and AllowBotMovement; otherwise MoveDirection is
            // zeroed and the movement abilities are released.
            var forwardOn = _targetPoint.HasValue && BotSettings.AllowBotMovement;

            if (forwardOn)
            {
                _updatePathTime -= dt;
                if (_updatePathTime < 0)
                {
                    _updatePathTime = UpdatePathPeriod;

                    if (!CalculatePath(_targetPoint.Value))
                    {
                        _targetPoint = null;

                        MoveDirection = Vector3.zero;
                        eventRouter?.Raise(new LostPathEvent());
                        return false;
                    }
                }

                if (_pathHolder.PathPoints.Count > 0)
                {
                    var path = _pathHolder.PathPoints[0] - Position;
                    // Ground bots ignore height, so a corner above or below them on a slope still
                    // counts as reached.
                    if (!IsFlying)
                        path.y = 0;

                    if (path.magnitude < 1f)
                    {
                        if (_pathHolder.PathPoints.Count > 0)
                            _pathHolder.PathPoints.RemoveAt(0);
                        else
                            _targetPoint = null;

                        // Once the last corner is dropped, this becomes Position minus Position,
                        // so MoveDirection normalizes to zero and the bot stops while the
                        // destination stays set until the next recompute.
                        path = (_pathHolder.PathPoints.Count > 0 ? _pathHolder.PathPoints[0] : Position) - Position;
                        if (!IsFlying)
                            path.y = 0;
                    }

                    MoveDirection = path.normalized;

                    if (_currentTarget != null)
                    {
                        // Unlike Attack, this measures from the transform positions, not from the
                        // aim points.
                        var delta = _currentTarget.transform.position - Position;
                        var distance = delta.magnitude;
                        if (distance < 20 && distance > Mathf.Epsilon)
                            ViewDirection = Quaternion.LookRotation(delta, Vector3.up);
                        else
                            ViewDirection = DefaultRotation();
                    }
                    else
                        ViewDirection = DefaultRotation();
                }
                else
                {
                    MoveDirection = Vector3.zero;
                }
            }
            else
            {
                MoveDirection = Vector3.zero;
            }

            TryApplyMovementAbilities(forwardOn);
            return true;
        }

        protected bool IsFlying => Player.Physic.IsFlying;
        
        /// <summary>
        /// True while the destination is farther than the bot's size plus MinReachDistance; for
        /// example, a Size of 1.5 and a MinReachDistance of 0.5 count as arrived within 2 units. It
        /// is false when there is no player, physics component or destination.
        /// </summary>
        protected bool IsMoving
        {
            get
            {
                if (Player == null || Player.Physic == null || !_targetPoint.HasValue)
                    return false;

                var path = _targetPoint.Value - Position;
                return path.magnitude >= Player.Physic.Size + BotSettings.MinReachDistance;
            }
        }

        /// <summary>
        /// Flight is kept apart because its button follows the flying state. Dash, jump and sprint
        /// are each added only when the player has them.
        /// </summary>
        private void CacheMovementAbilities()
        {
            _flightAbility = this.GetAbility<FlightAbility>();

            if (this.GetAbility<DashAbility>() is {} dash)
                _movementAbility.Add(dash);
            if (this.GetAbility<JumpAbility>() is {} jump)
                _movementAbility.Add(jump);
            if (this.GetAbility<SprintAbility>() is {} sprint)
                _movementAbility.Add(sprint);
        }

        /// <summary>
        /// These buttons are set directly, without SetAbilityUse's random check. Flight is held
        /// while not flying and released once airborne, and the other movement buttons are held
        /// only while steering is on and CanUseAbilities is true.
        /// </summary>
        private void TryApplyMovementAbilities(bool isMoving)
        {
            if (_flightAbility != null)
                Buttons = Buttons.Set(_flightAbility.ControlButton, !Player.Physic.IsFlying);

            bool canUseMovementAbilities = isMoving && CanUseAbilities;
            foreach (var ability in _movementAbility)
                Buttons = Buttons.Set(ability.ControlButton, canUseMovementAbilities);
        }

        protected float Size => Player.Physic.Size;

        /// <summary>
        /// Tries a direct sample within Size first. On a miss it makes five samples per outer pass,
        /// each one unit from the source in a random horizontal direction; the outer loop runs
        /// floor(Size) times, so a Size of 2.5 gives ten retries and a Size under 1 gives none. It
        /// returns null if every sample misses.
        /// </summary>
        private Vector3? CalculatePositionOnNavmesh(Vector3 sourcePoint)
        {
            
            float tempRange = Size;
            if (NavMesh.SamplePosition(sourcePoint, out var hit, tempRange, AreaMask))
                return hit.position;

            for (float range = 1; range <= tempRange; range++)
            {
                for (var i = 0; i < 5; i++)
                {
                    var rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(0.0F, 360.0f), Vector3.up);
                    var target = sourcePoint + rotation * Vector3.forward;
                    if (!NavMesh.SamplePosition(target, out hit, tempRange, AreaMask)) continue;
                    return hit.position;
                }
            }

            return null;
        }

        /// <summary>
        /// Both ends are snapped to the NavMesh before querying. When the bot already stands on its
        /// projection, the first corner (the start point) is removed so it does not steer back
        /// toward its own position.
        /// </summary>
        private bool CalculatePath(Vector3 target)
        {
            var targetPointOnNavmesh = CalculatePositionOnNavmesh(target);
            var source = CalculatePositionOnNavmesh(Position);
            _posSame = source.HasValue && (source.Value - Position).sqrMagnitude < 0.5f; 

            if (targetPointOnNavmesh.HasValue && source.HasValue)
            {
                var res = _pathHolder.Caclulate(source.Value, targetPointOnNavmesh.Value);
                if (_posSame && _pathHolder.PathPoints.Count > 0)
                    _pathHolder.PathPoints.RemoveAt(0);
                return res;
            }

            //if flying - use simple pathing
            if (Player.Physic.IsFlying)
            {
                _pathHolder.SetPath(target);
                return true;
            }

            return false;
        }

        public virtual void DebugTextInfo(BotExtensions.IDebugLabel label)
        {
            // Returns 0 while IsMoving is false; otherwise it adds the distance from Position to
            // Path[1] and then between each later pair of points.
            float PathLength()
            {
                if (!IsMoving)
                    return 0.0f;
                var length = 0.0f;
                var points = Path;
                if (points != null)
                {
                    var current = Position;

                    for (var i = 1; i < points.Count; i++)
                    {
                        length += (points[i] - current).magnitude;
                        current = points[i];
                    }
                }

                return length;
            }

            label.AppendLine($"State: {GetType().Name}");
            label.AppendLine(_targetPoint.HasValue ?
                        $"Move to {_targetPoint.Value}, Path length {PathLength()}" : "Not move");
            
            if (_pathHolder.PathPoints != null && _pathHolder.PathPoints.Count > 0)    
                label.AppendLine("Points: " + string.Join(" ", _pathHolder.PathPoints.Select(u => u.ToString())));
            else
                label.AppendLine($"Path is empty");

            label.AppendLine(_currentTarget == null ? "Hasn't Target" : $"Target {_currentTarget.InstanceId}");
        }
    }
}
