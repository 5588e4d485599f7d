/*
 * Runs the matchmaking wait screen, and through GameplayLoader it can also show scene-load
 * progress. Inject links the screen to the matchmaking service and fills the map and mode
 * dropdowns. Each LateUpdate then refreshes the timers, the status message and whether the
 * controls show. The screen destroys its own root once the match starts, or when it is cancelled
 * by the button, by a matchmaking failure or by a back event from the signal bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta;
using JetBrains.Annotations;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using TimeSpan = System.TimeSpan;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class GameplayLoadingViewModel : GameplayLoader
    {
        /// <summary>
        /// The root survives scene loads, including the Single load in LoadScenes, and lives until
        /// Dispose destroys it.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(_rootGameObject);
        }

        private void OnEnable()
        {
            // The elapsed matchmaking timer starts again from zero each time the screen is
            // enabled.
            _time = 0;
        }

        [Binding]
        public string Message
        {
            get { return _message; }
            private set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        [Binding, UsedImplicitly]
        public int RequiredPlayersCount
        {
            get { return _requiredPlayersCount; }
            set
            {
                _requiredPlayersCount = value;
                OnPropertyChanged("RequiredPlayersCount");
            }
        }

        [SerializeField]
        private GameObject _rootGameObject;

        private MMService _mmService;

        private bool _cancelling;

        private string _message;
        private int _totalPlayers;
        private int _readyPlayers;

        [Binding, UsedImplicitly]
        public void Cancel()
        {
            // Cancel acts once at most, and only while the controls are visible, meaning the
            // service state is still below WaitMM.
            if (_cancelling || !IsControlsVisible) return;
            _cancelling = true;
            _mmService.Leave();
            Dispose();
            // Unsubscribing here stops a later matchmaking failure from calling Cancel again.
            _mmService.OnMMFailed -= Cancel;
        }

        [Binding, UsedImplicitly]
        public void StartMatchmaking()
        {
            // A dropdown choice of "Random", or a mode that doesn't parse, leaves that preference
            // on the service as it was.
            if (_mmService.ReadyToMatch())
            {
                MatchObjective temp;
                MatchObjective? objective = null;
                if (Enum.TryParse(_modes.SelectedItem, out temp))
                {
                    objective = temp;
                }
                string Location = _maps.SelectedItem == "Random" ? null : _maps.SelectedItem;
                if (objective != null)
                {
                    _mmService.PreferredObjective = objective;
                }
                if (Location != null)
                {
                    _mmService.PreferredLocation = _maps.SelectedItem;
                }
                _mmService.RequiredPlayersCount = RequiredPlayersCount;
                _mmService.ForceMatch();
            }

        }

        [Binding]
        public bool IsCheatsVisible
        {
            get { return false; }
        }

        private int _requiredPlayersCount;
        private float _time;

        [SerializeField]
        private DropdownVM _modes;
        [SerializeField]
        private DropdownVM _maps;

        public void Dispose()
        {
            Destroy(_rootGameObject);
        }

        public void Inject(MMService mmService, List<string> maps)
        {
            _mmService = mmService;

            _mmService.OnMMFailed += Cancel;
            // "Random" goes in at index 0 of the list passed in, so the caller's list is changed
            // too.
            maps.Insert(0, "Random");
            _maps.Init(maps.ToArray());
            var gameModes = Enum.GetNames(typeof (MatchObjective)).ToList();
            // Endless never appears as a choice, although Enum.GetNames lists it.
            gameModes.Remove(MatchObjective.Endless.ToString());
            gameModes.Insert(0, "Random");
            _modes.Init(gameModes.ToArray());
        }

        void LateUpdate()
        {
            // The elapsed time adds this frame's deltaTime before it is formatted.
            TimeInMatchMaking = Utils.ToTimerText(TimeSpan.FromSeconds(_time += Time.deltaTime));
            AverageWaitingTime = Utils.ToTimerText(TimeSpan.FromMilliseconds(_mmService.WaitTimeMilliseconds));
            // Once the match has started the screen is destroyed, and the return skips the message
            // and control updates.
            if (_mmService.MatchStarted())
            {
                Dispose();
                return;
            }

            Message = _mmService.UiMessage ?? _mmService.CurrentState.ToString();
            // Controls show only while the state's enum value is below WaitMM.
            IsControlsVisible = _mmService.CurrentState < MMService.State.WaitMM;
        }


        private IDisposable _busSubscription;

        private void OnDestroy()
        {
            // The subscription is set by InjectSignalBus. Disposing it stops back events from
            // reaching a destroyed screen.
            _busSubscription.Dispose();
        }

        [Inject]
        private void InjectSignalBus(ISignalBus bus)
        {
            _busSubscription =  bus.Subscribe<PopupsBackProcessEvent>(ProcessBack);
        }

        /// <summary>
        /// Returning true reports the back event as handled once the cancel attempt has run.
        /// </summary>
        private bool ProcessBack(PopupsBackProcessEvent ev)
        {
            Cancel();
            return true;
        }

    }
}
