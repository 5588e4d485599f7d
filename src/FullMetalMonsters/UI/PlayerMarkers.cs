/*
 * Keeps on-screen markers in step with the other players on each late-update tick. For every
 * player except the locally controlled one, a living, non-stealthed player gets a pooled marker
 * keyed by PlayerId. That marker is refreshed with a team-colored nickname, distance, target
 * state, position, health, armor, shield and stun. For any other player, an existing marker is
 * reset and returned to the pool. A second pass releases markers whose player has left the state
 * list. The constructor calls Begin, so the service joins the update queue when it is created and
 * leaves it on End.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class PlayerMarkers : Service, IUpdatable
    {
        [Inject]
        private MarkerVM.Pool _pool;
        [Inject]
        private ICameraController _cameraController;
        [Inject]
        private IMatch _match;
        [Inject]
        private GameState _state;
        [Inject]
        private MatchParameters _matchParameters;
        [Inject]
        private IHudTargetFullInfo _targetFullInfo;

        private UpdateService _update;

        /// <summary>
        /// A key is present exactly while a pooled marker is out for that player.
        /// </summary>
        private readonly Dictionary<int, IMarkerVM> _markers = new Dictionary<int, IMarkerVM>();
        
        [Inject]
        public PlayerMarkers(LateUpdateService update)
        {
            this._update = update;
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
        
        public void DoUpdate(float delta)
        {
            // With no local player, distances are taken from the camera and no aim sample is read.
            var localplayerState = _match.GetPlayerControlled();
            var localPlayer = localplayerState != null
                ? _state.Players.Find(pl => pl.PlayerId == localplayerState.PlayerId)
                : null;
            var localTeam = _match.GetPlayerTeam();
            var sample = localplayerState != null
                ? _state.Samplers.Find(sm => sm.Id == localplayerState.PlayerId)
                : null;

            // Falls back to -1 when there is no local player, no sampler or no sample for this
            // tick.
            var aimedId = sample?.GetSample(_state.LocalPlayerTick)?.Data.AimedTargetId ?? -1;

            var list = _state.Players;

            foreach (var pl in list)
            {
                if (pl == localPlayer)
                {
                    continue;
                }
                
                // A null HpData makes the lifted comparison false, so that player is treated as
                // not alive.
                if (pl.HpData?.HP > 0 && pl.HpData.StealthDuration == 0)
                {
                    var isNewMarker = false;

                    if (!_markers.TryGetValue(pl.PlayerId, out var marker))
                    {
                        marker = _pool.Spawn(); 

                        _markers.Add(pl.PlayerId, marker);

                        isNewMarker = true;
                    }

                    var matchPlayer = _matchParameters.Players.Find(u => u.Id == pl.PlayerId);
                    if (matchPlayer == null)
                    {
                        marker.Nickname = string.Empty;
                    }
                    else
                    {
                        // Rich-text nickname in the team color. ToHtmlStringRGB gives six hex
                        // digits without alpha, so pure red yields <color=#FF0000>name</color>.
                        marker.Nickname =
                            $"<color=#{ColorUtility.ToHtmlStringRGB(_match.GetTeamColor(matchPlayer.Team))}>{matchPlayer.UserName ?? string.Empty}</color>";
                    }

                    marker.SetDistance(localPlayer == null
                        ? (_cameraController.Position - pl.AimPoint).magnitude
                        : (localPlayer.AimPoint - pl.AimPoint).magnitude);
                    // The aim sample names an InstanceId, not a PlayerId. Lock progress is all or
                    // nothing: 1 for the aimed player and 0 otherwise.
                    marker.IsTarget = pl.InstanceId == aimedId;
                    marker.LockProgress = marker.IsTarget ? 1 : 0;
                    marker.MarkerType = localTeam == pl.TeamId ? MarkerType.Ally : MarkerType.Enemy;
                    marker.SetPosition(pl.AimPoint, pl.Height);
                    // Passes health as a fraction of the configured maximum, plus the config's
                    // UseHpAsArmor flag.
                    marker.SetHp(pl.HpData.HP / pl.GetConfig().GetData().Health,
                        pl.GetConfig().GetData().UseHpAsArmor);

                    var armorAbility = pl.Abilities.Find(ab => ab is ArmorAbility) as ArmorAbility;

                    if (armorAbility == null || armorAbility.HpData == null)
                    {
                        // -1 stands for no armor ability, or one without HP data; otherwise the
                        // value is HP over ShieldMaxHp.
                        marker.SetArmor(-1f);
                    }
                    else
                    {
                        marker.SetArmor(armorAbility.HpData.HP / armorAbility.ConfigData.ShieldMaxHp);
                    }

                    var shield = pl.Abilities.Find(ab => ab is ShieldAbility) as ShieldAbility;

                    if (shield == null || shield.HpData == null)
                    {
                        marker.SetShield(-1);
                    }
                    else
                    {
                        marker.SetShield(shield.HpData.HP / shield.ConfigData.ShieldMaxHp);
                    }

                    marker.SetStatusEffects(pl.IsStunned);

                    // Runs once, on the frame a marker is created, after all its values are set.
                    if (isNewMarker)
                        marker.ResetDelayed();
                }
                else if (_markers.ContainsKey(pl.PlayerId))
                {
                    // Released in the order reset, despawn, untrack, matching the removal pass
                    // below.
                    _markers[pl.PlayerId].Reset();
                    _pool.Despawn(_markers[pl.PlayerId] as MarkerVM);
                    _markers.Remove(pl.PlayerId);
                }
            }

            // Any tracked player that left the list loses its marker; the key scan is skipped only
            // when no markers exist.
            if (_markers.Count > 0)
            {
                // Keys are gathered first because a Dictionary cannot be changed while its Keys
                // are being enumerated.
                var keysToRemove = new List<int>();

                foreach (var key in _markers.Keys)
                {
                    if (list.Find(pl => pl.PlayerId == key) == null)
                    {
                        keysToRemove.Add(key);
                    }
                }

                keysToRemove.ForEach(key =>
                {
                    _markers[key].Reset();
                    _pool.Despawn(_markers[key] as MarkerVM);
                    _markers.Remove(key);
                });
            }
        }

        public int UpdateQueue
        {
            get { return 100; }
        }

        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
