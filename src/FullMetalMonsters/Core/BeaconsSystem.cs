/*
 * Runs domination-mode beacon capture each simulation tick. For every BeaconState it finds the
 * matching Beacon, gathers players whose aim point lies within its range, and advances or resets a
 * capture countdown. Team id 0 marks a neutral beacon. Capturing an owned beacon first makes it
 * neutral, after which a fresh neutral capture has to run.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
  public class BeaconsSystem : UpdatableSystem
  {
    readonly DominationConfigData _cfg;
    readonly GameState _gameState;
    readonly byte _timeToScore;
    readonly ushort _captureTicks;
    readonly ushort _recaptureTicks;

    [Inject]
    public BeaconsSystem(GameState gameState, SimulationUpdateService updateService,
      DominationConfigData cfg, GameLogicConfig logicConfig) : base(updateService, 10)
    {
      _gameState = gameState;
      _cfg = cfg;
      // Ticks per score interval are simulation frequency times match duration, divided by score
      // per beacon. For example, 30 Hz and 600 s with 1000 points over 5 beacons gives 18000 / 200
      // = 90. The byte cast needs the result to stay below 256.
      _timeToScore = (byte) Mathf.RoundToInt((logicConfig.SimulationFreq * _cfg.MatchDuration) /
                                             (_cfg.AllBeaconsScore / _cfg.BeaconsCount));
      _captureTicks = (ushort) Mathf.RoundToInt(_cfg.CaptureTime * logicConfig.SimulationFreq);
      _recaptureTicks = (ushort) Mathf.RoundToInt(_cfg.RecaptureTime * logicConfig.SimulationFreq);
    }

    private List<Player> PlayerNearBeacon(Beacon beacon)
    {
      var players = new List<Player>();
      foreach (var player in _gameState.Players)
      {
        // Squared distances are compared so no square root is taken.
        if ((player.AimPoint - beacon.transform.position).sqrMagnitude <= beacon.Range * beacon.Range)
        {
          players.Add(player);
        }
      }

      return players;
    }

    public override void DoUpdate(float delta)
    {
      foreach (var state in _gameState.MatchState.BeaconStates)
      {
        var beacon = _gameState.Beacons.Find(u => u.Id == state.Id);
        var players = PlayerNearBeacon(beacon);
        // Progress resets when nobody is near or when any player from the owning team is near.
        if (players.Count == 0 || players.Find(u => u.TeamId == state.TeamId) != null)
        {
          state.TicksToCapture = 0;
          state.CapturingTeamId = 0;
        }
        // Begin capture process
        else if (state.TicksToCapture == 0)
        {
          if(state.TeamId == 0) // neutral beacon
            state.TicksToCapture = _captureTicks;
          else // recapture
            state.TicksToCapture = _recaptureTicks;
        }

        // Captured or uncaptured
        if (state.TicksToCapture > 0)
        {
          state.TicksToCapture--;
          if (state.TicksToCapture == 0)
          {
            if(state.TeamId != 0)
            {
              state.TeamId = 0;
            }
            else
            {
              // With several teams nearby, the first player in GameState.Players order decides the
              // new owner.
              state.TeamId = players[0].TeamId;
              state.TicksToScore = _timeToScore;
            }

          }
          else
          {
            state.CapturingTeamId = players[0].TeamId;
          }
        }

        if(state.TeamId != 0)
        {
          state.TicksToScore--;
          if (state.TicksToScore == 0)
          {
            state.TicksToScore = _timeToScore;
          }
        }
      }
    }
  }
}
