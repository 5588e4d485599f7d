/*
 * Turns the per-tick damage reports in GameState into accumulated damage, status effects, death
 * entries and local player statistics. NetworkMatch merges DamageInstances into
 * AccumulatedDamageLocal and AccumulatedStatusEffectsLocal, updates ClientPlayerStatistic, and
 * turns KillerRecords into DeadPlayers entries. In a local match, LocalMatch runs it and then
 * applies the accumulated damage to ServerSyncHealth, copies health into PlayerStates and pushes
 * status effects to Player objects. All of this happens under IntermediatesToServerLock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core
{
  public class DamageSystem : IUpdatable, IDisposable
  {
    private GameState _state;
    private SimulationUpdateService _updateService;

    private MatchParameters _matchParameters;
    private readonly ClientPlayerStatistic _playerStatistic;
    public static bool PlayerIsImmortal;
    Player _localPlayer;

    [Inject]
    public DamageSystem(SimulationUpdateService updateService, GameState state, MatchParameters matchParameters,
      ClientPlayerStatistic playerStatistic)
    {
      _state = state;
      _updateService = updateService;
      _updateService.AddToUpdateQueue(this);

      _matchParameters = matchParameters;
      _playerStatistic = playerStatistic;
      _localPlayer = _state.Players.Find(pl => pl.PlayerId == _playerStatistic.PlayerId);
    }

    public void Dispose() { _updateService.RemoveFromUpdateQueue(this); }

    void LocalMatch()
    {
      NetworkMatch();

      // Every stun timer drops by one tick, and an entry that also took damage this tick drops
      // once more below.
      _state.ServerSyncHealth.ForEach(el =>
      {
        if (el.StunDuration > 0)
        {
          el.StunDuration--;
        }
      });

      foreach (var rec in _state.AccumulatedDamageLocal)
      {
        var el = _state.ServerSyncHealth.Find(hp => hp.InstanceId == rec.InstanceId);
        if (el != null)
        {
          if (el.StunDuration > 0)
          {
            el.StunDuration--;
          }

          // Negative damage, which NetworkMatch keeps, raises HP here.
          el.HP -= rec.Damage;
          if (el.HP <= 0)
          {
            if (el.IsPlayerNotShield)
            {
              var playerState = _state.PlayerStates.Find(pl => pl.InstanceId == rec.InstanceId);

              if (playerState != null)
              {
                // List.Find returns a default pair with a null Key when no entry matches, so a
                // player already listed as dead is not added twice.
                var tuple = _state.DeadPlayers.Find(st => st.Key == playerState);

                if (tuple.Key == null)
                {
                  _state.DeadPlayers.Add(
                    new KeyValuePair<PlayerState, int>(playerState, rec.SourceInstanceId));
                }
              }
            }
            else
            {
              // A shield's overflow passes to its owner: a shield at 20 HP taking 50 becomes -30,
              // so an owner at 100 drops to 70 and the shield is set to 0.
              _state.ServerSyncHealth.Find(hp => hp.InstanceId == el.PlayerInstanceId).HP += el.HP;
              el.HP = 0;
            }
          }
        }
      }

      foreach (var playerState in _state.PlayerStates)
      {
        var h = _state.ServerSyncHealth.Find(hp => hp.InstanceId == playerState.InstanceId);
        if (h != null)
        {
          playerState.Hp = h.HP;
        }
      }

      foreach (var player in _state.Players)
      {
        var h = _state.ServerSyncHealth.Find(hp => hp.InstanceId == player.InstanceId);
        if (h != null)
        {
          player.ApplyStatusEffects(h);
        }
      }

      // Cleared so the next tick accumulates only new hits.
      _state.AccumulatedDamageLocal.Clear();
    }

    void NetworkMatch()
    {
      foreach (var inst in _state.DamageInstances)
      {
        float dam = 0;
        int isLocal = (inst.Key == _playerStatistic.PlayerId) ? 1 : 0;
        foreach (var damage in inst.Value)
        {
          // Any non-zero amount counts, so negative values are merged too; each hit is truncated
          // to int before summing.
          if (damage.Damage > 0 || damage.Damage < 0)
          {
            // Hits are merged per pair of target key and sender instance.
            var rec = _state.AccumulatedDamageLocal.Find(r =>
              (r.InstanceId == inst.Key) && (r.SourceInstanceId == damage.Info.SenderInstanceId));
            if (rec == null)
            {
              rec = new DamageRecord
              {
                InstanceId = inst.Key,
                SourceInstanceId = damage.Info.SenderInstanceId,
                Damage = (int) damage.Damage
              };
              _state.AccumulatedDamageLocal.Add(rec);
            }
            else
            {
              rec.Damage += (int) damage.Damage;
            }
          }

          if (damage.Info.StatusEffect.Duration > 0)
          {
            var accStatus = _state.AccumulatedStatusEffectsLocal.Find(r =>
              (r.InstanceId == inst.Key) &&
              (r.SourceInstanceId == damage.Info.SenderInstanceId) && r.StatusEffect == damage.Info.StatusEffect.Effect);
            if (accStatus == null)
            {
              accStatus = new StatusEffectRecord()
              {
                InstanceId = inst.Key, StatusEffect = damage.Info.StatusEffect.Effect,
                SourceInstanceId = damage.Info.SenderInstanceId
              };
              _state.AccumulatedStatusEffectsLocal.Add(accStatus);
            }

            // Repeated effects of the same kind from one sender keep the longest duration rather
            // than adding durations together.
            accStatus.Duration = Math.Max(accStatus.Duration, damage.Info.StatusEffect.Duration);
          }

          dam += isLocal * damage.Damage;

          if (damage.Info.SenderPlayerId == _playerStatistic.PlayerId)
          {
            _playerStatistic.TotalDamage += damage.Damage;

            switch (damage.Type)
            {
              case DamageType.Laser:
              case DamageType.Bullet:
              case DamageType.Flame:
              case DamageType.Rocket:
              {
                // The config's Damage value is added here, not the amount dealt, indexed by config
                // Id; Match.SpawnPlayer seeds WeaponDamages with 0 per weapon DataId for the local
                // player.
                _playerStatistic.WeaponDamages[damage.Info.Config.Id] += (damage.Info.Config as WeaponConfigData).Damage;
                break;
              }
              case DamageType.Bite:
              {
                _playerStatistic.MeleeDamage += damage.Damage;
                break;
              }
            }
          }
        }

        // dam stays 0 for entries whose key is not the local id, so only the local damage adds up.
        _playerStatistic.ReceivedDamage += dam;
      }

      foreach (var pl in _state.PlayerStates)
      {
        var rec = _state.KillerRecords.Find(kr => kr.InstanceId == pl.InstanceId);
        var hPRecord = _state.ServerSyncHealth.Find(hp => hp.InstanceId == pl.InstanceId);
        if (rec != null)
        {
          _state.DeadPlayers.Add(new KeyValuePair<PlayerState, int>(pl, rec.KillerId));
        }

        // With neither a kill record nor health, the player counts as dead with its own PlayerId
        // as killer, which MatchStatsSystem treats as no kill.
        if (hPRecord == null && rec == null)
        {
          Debug.LogWarning("No kill and no health at the same time: " + pl.InstanceId);
          _state.DeadPlayers.Add(new KeyValuePair<PlayerState, int>(pl, pl.PlayerId));
        }
      }
    }

    public void DoUpdate(float delta)
    {
      lock (_state.IntermediatesToServerLock)
      {
        // Network matches stop after accumulation and kill records, and local health is not
        // changed here.
        if (_matchParameters.MatchType == MatchType.Network)
        {
          NetworkMatch();
          return;
        }

        LocalMatch();
      }
    }

    public int UpdateQueue => 5;
    public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
  }
}
