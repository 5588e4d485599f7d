/*
 * Each simulation update, this pushes the locally controlled player's damage and death events from
 * GameState to the HUD. That covers the hit direction indicators, the HP, armor and shield bars,
 * the crosshair hit, bite and kill markers, and kill notifications. It registers with
 * SimulationUpdateService when constructed and unregisters in Dispose. Events are consumed as they
 * are read: every damage list is cleared after both the HUD and the crosshair have read it, and
 * DeadPlayers is cleared after each death is handled. Each dead player also gets a physics-driven
 * corpse and is reported to the match through PlayerDied.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class DamageUISystem : IUpdatable, IDisposable
    {
        /// <summary>
        /// Kept so Dispose can unregister from the same service it registered with.
        /// </summary>
        private SimulationUpdateService _updateService;

        [Inject] private GameState _state;
        [Inject] private IDamageReceivedView _damageReceived;
        [Inject] private IMatch _match;
        [Inject] private ICrosshairView _crosshairView;
        [Inject] private IHpBarVm _hpBar;
        [Inject] private INotificationService _notificationService;
        [Inject] private MatchParameters _matchParameters;
        [Inject] private ConfigService _configService;

        [Inject]
        public DamageUISystem(SimulationUpdateService updateService)
        {
            _updateService = updateService;
            // Registration happens at construction, so updates begin as soon as the object exists
            // and continue until Dispose is called.
            _updateService.AddToUpdateQueue(this);
        }

        public void Dispose()
        {
            _updateService.RemoveFromUpdateQueue(this);
        }

        public void DoUpdate(float delta)
        {
            // Null when no Player has the controlled id. The HP bar then resets, and the crosshair
            // flags are cleared at the end of the method.
            Player player = _state.Players.Find(pl => pl.PlayerId == _match.GetPlayerControlledId());

            if (player != null)
            {
                // Self-inflicted and non-positive damage is skipped. There is one HitReceived call
                // per qualifying instance, so two hits from the same sender give two calls.
                if (_state.DamageInstances.TryGetValue(player.InstanceId, out var instances) && instances != null)
                {
                    foreach (DamageInstance inst in instances)
                    {
                        if (inst.Info.SenderInstanceId != player.InstanceId && inst.Damage > 0)
                        {
                            _damageReceived.HitReceived(inst.Info.SenderInstanceId);
                        }
                    }
                }

                if (player.HpData != null)
                {
                    // Falls back to an empty name when the match parameters list no user with this
                    // id.
                    _hpBar.Nickname =
                        _matchParameters.Players.Find(u => u.Id == player.PlayerId)?.UserName ?? String.Empty;
                    _hpBar.SetHp(player.HpData.HP, player.GetConfig().GetData().Health,
                        player.GetConfig().GetData().UseHpAsArmor);
                    // With no ArmorAbility, or one without HpData, armor is set to 0 of 0 so the
                    // bar shows nothing. The shield below follows the same rule.
                    if (player.Abilities.Find(ab => ab is ArmorAbility) is ArmorAbility armor && armor.HpData != null)
                        _hpBar.SetArmor(armor.HpData.HP, armor.ConfigData.ShieldMaxHp);
                    else
                        _hpBar.SetArmor(0, 0);

                    if (player.Abilities.Find(ab => ab is ShieldAbility) is ShieldAbility shield && shield.HpData != null)
                        _hpBar.SetShield(shield.HpData.HP, shield.ConfigData.ShieldMaxHp);
                    else
                        _hpBar.SetShield(0, 0);
                }
            }
            else
            {
                _hpBar.ResetDelayed();
            }

            if (player != null)
            {
                // Scans every target's damage list and stops at the first positive non-bite hit
                // dealt by this player. In this method EnemyHitActive is only ever set true here,
                // and only the player-null block at the end sets it false.
                foreach (var instance in _state.DamageInstances)
                {
                    if (instance.Value.Find(inst =>
                        inst.Info.SenderInstanceId == player.InstanceId && inst.Type != DamageType.Bite && inst.Damage > 0) != null)
                    {
                        _crosshairView.EnemyHitActive = true;
                        break;
                    }
                }

                // Bite hits set the bite marker whatever their damage amount, unlike the hit
                // marker above.
                foreach (var instance in _state.DamageInstances)
                {
                    if (instance.Value.Find(inst =>
                        inst.Info.SenderInstanceId == player.InstanceId && inst.Type == DamageType.Bite) != null)
                    {
                        _crosshairView.EnemyBiteVisible = true;
                        break;
                    }
                }
            }

            // Must come after both readers above. Clearing earlier would hide hits from the
            // crosshair, and not clearing would replay them on the next update.
            foreach (var instance in _state.DamageInstances)
            {
                instance.Value.Clear();
            }

            // The key is the victim's state and the value is the killer's player id. For each
            // death, in order: notification, kill marker, corpse, health-sync cleanup in
            // non-network matches, then PlayerDied.
            _state.DeadPlayers.ForEach(deadone =>
            {
                ShowKillNotification(deadone);
                if (player != null)
                {
                    ShowKillMarker(player, deadone);
                }

                PlayDeathOnModel(deadone);
                if (!(_match is NetworkMatch))
                {
                    // Drops sync records that refer to the dead instance either as their own
                    // instance or as their player instance.
                    _state.ServerSyncHealth.RemoveAll(rec =>
                        rec.InstanceId == deadone.Key.InstanceId || rec.PlayerInstanceId == deadone.Key.InstanceId);
                }
                _match.PlayerDied(deadone.Key);
            });
            // Cleared after the loop so each death is processed once.
            _state.DeadPlayers.Clear();

            if (player == null)
            {
                _crosshairView.EnemyHitActive = false;
                _crosshairView.EnemyBiteVisible = false;
                _crosshairView.EnemyDeadActive = false;
            }
        }

        private void PlayDeathOnModel(KeyValuePair<PlayerState, int> deadone)
        {
            // Takes the view off the Player whose instance id matches the dead one.
            IPlayerView deadModel = _state.Players.Find(pl => pl.InstanceId == deadone.Key.InstanceId).DetatchView();

            // Casting to MonoBehaviour and comparing with null uses Unity's null check, so views
            // that are not MonoBehaviours, or whose objects are destroyed, get no corpse.
            if ((deadModel as MonoBehaviour) != null)
            {
                SphereCollider col = deadModel.Root.gameObject.AddComponent<SphereCollider>();
                // Lifts the sphere by its radius so its bottom sits at the root's origin. With
                // Unity's default radius of 0.5, the center is at y = 0.5.
                col.center = Vector3.up * col.radius;
                Rigidbody rg = deadModel.Root.gameObject.AddComponent<Rigidbody>();
                // Frozen rotation keeps the corpse upright while it falls under gravity.
                rg.constraints = RigidbodyConstraints.FreezeRotation;
                rg.useGravity = true;
                rg.isKinematic = false;
                rg.interpolation = RigidbodyInterpolation.Interpolate;
                rg.collisionDetectionMode = CollisionDetectionMode.Discrete;

                deadModel.StunDuration = 0;
                deadModel.IsDead = true;
                deadModel.IsBite = false;

                deadModel.Root.gameObject.layer = LayerMask.NameToLayer("Corpse");

                // The corpse is removed after the "CorpseLifetime" design value, 5 seconds by
                // default.
                UnityEngine.Object.Destroy(deadModel.Root.gameObject,
                    _configService.GetDesignFloat("CorpseLifetime", 5f));
            }
        }

        private void ShowKillMarker(Player player, KeyValuePair<PlayerState, int> deadone)
        {
            // The kill marker shows only when the local player is the killer and the victim is
            // someone else, so a self-kill shows nothing.
            if (deadone.Value == player.PlayerId && deadone.Key.PlayerId != player.PlayerId)
            {
                _crosshairView.EnemyDeadActive = true;
            }
        }

        private void ShowKillNotification(KeyValuePair<PlayerState, int> deadone)
        {
            // Wraps a user name in a rich-text color tag built from the team color, e.g. a pure
            // red team color gives "<color=#FF0000>Name</color>". It returns null for a missing
            // player, so either name passed on may be null.
            Func<MatchPlayer, string> coloredName = o =>
            {
                if (o == null)
                {
                    return null;
                }

                var colorString = ColorUtility.ToHtmlStringRGB(_match.GetTeamColor(o.Team));
                
                return $"<color=#{colorString}>{o.UserName}</color>";
            };
            var killed = coloredName(_matchParameters.Players.Find(u => u.Id == deadone.Key.PlayerId));
            var killer = coloredName(_matchParameters.Players.Find(u => u.Id == deadone.Value));
            _notificationService.ShowKilledNotification(killed, killer);
        }

        /// <summary>
        /// Fixed key for this system's place in the update queue.
        /// </summary>
        public int UpdateQueue => 106;
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
