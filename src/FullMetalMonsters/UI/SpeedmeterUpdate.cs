/*
 * Computes a rolling average of the controlled player's speed and shows it in km/h on the match UI
 * label. The constructor adds the object to the simulation update queue, and Dispose removes it.
 * Each DoUpdate takes the distance moved since the last tick divided by delta. It keeps the most
 * recent samples covering AvgPeriod seconds and writes the rounded average to both Speedmeter and
 * the view.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class SpeedmeterUpdate : IUpdatable, IDisposable
    {
        private readonly GameLogicConfig _gameLogicConfig;
        private SimulationUpdateService _simulationUpdateService;
        private readonly IMatchUIView _matchUiView;

        /// <summary>
        /// The sample count is the period divided by the tick length, truncated by the int cast;
        /// with SimulationFreq 20 and a period of 0.5 s that is about 10 samples. Setting the
        /// period also drops all earlier samples.
        /// </summary>
        public float AvgPeriod
        {
            get { return _countingTime; }
            set
            {
                _countingTime = value;
                _vectorCount = (int)(_countingTime / (1f / _gameLogicConfig.SimulationFreq));
                _vectorsMagnitude = new List<float>();
            }
        }

        private float _countingTime;

        private int _vectorCount;

        private List<float> _vectorsMagnitude = new List<float>();

        private readonly IMatch _match;

        [Inject]
        public SpeedmeterUpdate(SimulationUpdateService simulationUpdateService,
            IMatchUIView matchUiView,
            IMatch match,
            ConfigService configService, 
            GameLogicConfig gameLogicConfig)
        {
            _simulationUpdateService = simulationUpdateService;
            _simulationUpdateService.AddToUpdateQueue(this);
            _matchUiView = matchUiView;
            _match = match;
            _gameLogicConfig = gameLogicConfig;
            // Must run after _gameLogicConfig is assigned, because the AvgPeriod setter reads
            // SimulationFreq.
            AvgPeriod = configService.GetDesignFloat("SpeedometerAverageVelocityDeltaTime", 0.5f);
        }

        private Vector3 _prevPlayerPosition = Vector3.zero;
        private string _speedString = "";

        public string Speedmeter
        {
            get { return _speedString; }
        }

        public void DoUpdate(float delta)
        {
            Vector3 velocity = Vector3.zero;

            PlayerState playerControlled = _match.GetPlayerControlled();
            if (playerControlled != null)
            {
                // A zero previous position counts as "not yet seeded", so the first tick reads
                // zero speed instead of a jump from the origin.
                if (_prevPlayerPosition == Vector3.zero)
                {
                    _prevPlayerPosition = playerControlled.Position;
                }

                velocity = (_prevPlayerPosition - playerControlled.Position) / delta;
                _prevPlayerPosition = playerControlled.Position;
            }

            // Ticks without a controlled player still add a zero sample, which pulls the average
            // down once a player appears.
            _vectorsMagnitude.Add(velocity.magnitude);

            // Only one sample is removed per tick, so the window reaches its target size as long
            // as it was never larger.
            if (_vectorsMagnitude.Count > _vectorCount)
            {
                _vectorsMagnitude.RemoveAt(0);
            }

            float avgVelocity = 0.0f;

            foreach (var vector in _vectorsMagnitude)
            {
                avgVelocity += vector;
            }

            if (playerControlled == null)
            {
                _speedString = "";
            }
            else
            {
                // Multiplying by 3.6 converts per-second units to km/h, so an average of 10 per
                // second shows "36 kph".
                int kph = Mathf.RoundToInt((avgVelocity / _vectorsMagnitude.Count) * 3.6f);
                _speedString = string.Format("{0} kph", kph);
            }

            _matchUiView.SpeedLabel = _speedString;
        }

        public void Dispose()
        {
            _simulationUpdateService?.RemoveFromUpdateQueue(this);
        }

        public int UpdateQueue { get; }
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
