/*
 * Picks and drives the rule that decides when a match ends. MatchObjectiveSystem joins
 * SimulationUpdateService's queue and builds its objective through the Factory from the match
 * config. Each update then hands the shared GameState to the objective until the objective reports
 * IsFinished. Objectives end the match through FinishWithWinnerTeam or Finish, which write the
 * winner into the match result and call IMatch.Finish once.
 */
using System;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    public abstract class MatchObjectiveBase : IMatchObjective
    {
        public class Factory : PlaceholderFactory<MatchParameters, IMatchObjective>
        {
            private DiContainer _diContainer;
            public Factory(DiContainer diContainer)
            {
                _diContainer = diContainer;
            }

            /// <summary>
            /// Objectives are built with new and field-injected afterwards, so injected members
            /// such as _settings are still null inside their constructors and can only be used from
            /// DoUpdate on. An objective value with no case here throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public IMatchObjective Create(MatchParameters settings)
            {
                IMatchObjective res;
                switch (settings.MatchConfig.Objective)
                {
                    case MatchObjective.Endless:
                        res =  new EndlessModeObjective();
                        break;
                    case MatchObjective.TDM:
                        res = new TeamDeathMatchObjective(settings.MatchConfig);
                        break;
                    case MatchObjective.FFA:
                        res = new FreeForAllObjective();
                        break;
                    case MatchObjective.DOM:
                        res = new DominationObjective(settings.MatchConfig);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                _diContainer.Inject(res);
                Debug.LogFormat("Creating objective {0} for settings {1}:", res, settings.MatchConfig.Objective );
                return res;
            }
        }
        
        [Inject] 
        protected IMatch _match;
        [Inject]
        protected GameState _state;
        [Inject] 
        protected MatchParameters _settings;
        
        [Inject]
        protected MatchResultsService _resultsService;

        public abstract void DoUpdate(float delta, GameState gameState);
        
        public bool IsFinished { get; private set; }

        /// <summary>
        /// The winner is written before Finish, so it is already in the result when _match.Finish
        /// runs.
        /// </summary>
        protected void FinishWithWinnerTeam(byte team)
        {
            _state.MatchState.Result.WinnerTeam = team;
            Finish();
        }

        protected void Finish()
        {
            // Because of this guard, repeated finish calls do nothing, and _match.Finish runs at
            // most once per objective.
            if (IsFinished) return;
            IsFinished = true;
            Debug.LogFormat("Match finished by Objective");
            _match.Finish();
        }
    }
    
    public class MatchObjectiveSystem : IUpdatable, IDisposable
    {
        private readonly GameState _state;
        private readonly SimulationUpdateService _updateService;
        private readonly IMatchObjective _matchObjective;
        [Inject]
        public MatchObjectiveSystem(SimulationUpdateService updateService, GameState state, MatchObjectiveBase.Factory factory, MatchParameters settings)
        {
            _state = state;
            _updateService = updateService;
            _updateService.AddToUpdateQueue(this);
            _matchObjective = factory.Create(settings);
        }
        
        
        public void DoUpdate(float delta)
        {
            // Once the objective has finished it is no longer updated, so its checks stop after
            // the match ends.
            if (_matchObjective.IsFinished) return;
            _matchObjective.DoUpdate(delta, _state);
        }

        /// <summary>
        /// Removes this system from the update queue it joined in the constructor, so Dispose must
        /// be called.
        /// </summary>
        public void Dispose()
        {
            _updateService.RemoveFromUpdateQueue(this);
        }

        public int UpdateQueue => 200;
        
        public System.Collections.Generic.LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
