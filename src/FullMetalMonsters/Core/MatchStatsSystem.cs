/*
 * Turns DeadPlayers entries into match scores in non-network matches. The second value of each
 * pair is compared with the dead player's PlayerId, and any other value earns a kill for the score
 * entry keyed by that value. The dead player's HangarId is then added to their own DeadSlots.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core.Network;
using Zenject;

namespace FullMetalMonsters.Core
{
  public class MatchStatsSystem : IUpdatable, System.IDisposable
  {
    private GameState _state;
    private SimulationUpdateService _updateService;

    private MatchParameters _matchParameters;

    [Inject]
    public MatchStatsSystem(SimulationUpdateService updateService, GameState state, MatchParameters matchParameters)
    {
      _state = state;
      _updateService = updateService;
      _updateService.AddToUpdateQueue(this);

      _matchParameters = matchParameters;
    }

    public void Dispose() { _updateService.RemoveFromUpdateQueue(this); }

    public void DoUpdate(float delta)
    {
      if (_matchParameters.MatchType == MatchType.Network)
      {
        return;
      }

      foreach (var dead in _state.DeadPlayers)
      {
        int killerPlayerId = dead.Value;

        // A value equal to the victim's own PlayerId, as DamageSystem's fallback uses, gives no
        // kill.
        if (killerPlayerId != dead.Key.PlayerId)
        {
          var killerScore = _state.MatchState.PlayerScore.Find(pl => pl.Key == killerPlayerId);
          if (killerScore != null)
          {
            killerScore.Value.Kills++;
          }
        }

        // The null-conditional skips players with no score entry.
        _state.MatchState.PlayerScore.Find(pl => pl.Key == dead.Key.PlayerId)?.Value.DeadSlots.Add(dead.Key.HangarId);
      }
    }

    public int UpdateQueue => 10;
    public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
  }
}
