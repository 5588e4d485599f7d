/*
 * Polls the match every frame from Unity's Update and copies the scores and beacon counts into
 * four bound integers. The team is read again from IMatch each frame, so the ally and enemy split
 * follows the local player's current team. Each setter raises a change notice only when its value
 * differs, so a frame with no changes sends nothing to the bindings.
 */
using System.Linq;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// Domination panel: both teams' scores and how many beacons each team holds, as seen from
    /// the local player's team.
    /// </summary>
    [Binding]
    public class DominationViewModel : ViewModelMonoBehaviour
    {
        [Inject] private GameState _gameState;
        [Inject] private IMatch _match;

        private int _allyScore;
        private int _enemyScore;
        private int _allyBeacons;
        private int _enemyBeacons;

        [Binding]
        public int AllyScore
        {
            get => _allyScore;
            private set
            {
                if (_allyScore == value)
                    return;
                _allyScore = value;
                OnPropertyChanged(nameof(AllyScore));
            }
        }

        [Binding]
        public int EnemyScore
        {
            get => _enemyScore;
            private set
            {
                if (_enemyScore == value)
                    return;
                _enemyScore = value;
                OnPropertyChanged(nameof(EnemyScore));
            }
        }

        [Binding]
        public int AllyBeacons
        {
            get => _allyBeacons;
            private set
            {
                if (_allyBeacons == value)
                    return;
                _allyBeacons = value;
                OnPropertyChanged(nameof(AllyBeacons));
            }
        }

        [Binding]
        public int EnemyBeacons
        {
            get => _enemyBeacons;
            private set
            {
                if (_enemyBeacons == value)
                    return;
                _enemyBeacons = value;
                OnPropertyChanged(nameof(EnemyBeacons));
            }
        }

        /// <summary>
        /// Beacons of team 0 are neutral and count for nobody.
        /// </summary>
        private void Update()
        {
            var team = _match.GetPlayerTeam();
            var state = _gameState.MatchState;
            // A team with no score entry shows 0.
            AllyScore = state.TeamScores.Find(score => score.Key == team)?.Value.Score ?? 0;
            // Takes the first entry whose team differs, so with more than two score entries only
            // one enemy team is shown, and having none gives 0.
            EnemyScore = state.TeamScores.Find(score => score.Key != team)?.Value.Score ?? 0;
            // Example: local team 1 with beacons held by teams 0, 1, 1 and 2 gives AllyBeacons 2
            // and EnemyBeacons 1.
            AllyBeacons = state.BeaconStates.Count(beacon => beacon.TeamId == team);
            EnemyBeacons = state.BeaconStates.Count(beacon => beacon.TeamId != 0 && beacon.TeamId != team);
        }
    }
}
