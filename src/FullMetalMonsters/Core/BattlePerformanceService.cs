/*
 * Collects per-frame FPS during a battle and reports it to analytics when the service ends. While
 * running, the service sits in the UpdateService queue. DoUpdate turns each frame delta into an
 * integer FPS sample and tracks the shortest and longest deltas. Every _cacheSize samples, Flush
 * reduces the buffer to one chunk holding its average and median. SendEvent flushes the leftover
 * samples, combines the chunks, adds network stats when an IGameNetworkProvider resolves, and
 * passes everything to AnalyticsDataProvider.BattlePerformance.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    public class BattlePerformanceService : Service, IUpdatable
    {
        [Inject] private ConfigService _configService;
        [Inject] private UpdateService _updateService;
        [Inject] private AnalyticsDataProvider _analyticsDataProvider;
        [Inject] private MatchParameters _matchParameters;
        [Inject] private MMService _mmService;

        /// <summary>
        /// _maxFps stores the smallest delta seen, so its reciprocal is the highest FPS; a 0.01 s
        /// frame gives 100.
        /// </summary>
        public int MaxFps => (int) (1f / _maxFps);
        /// <summary>
        /// _minFps is reset to 0 in Begin, so before any frame this divides by
        /// zero and the float-to-int cast result is undefined.
        /// </summary>
        public int MinFps => (int) (1f / _minFps);

        /// <summary>
        /// Samples per chunk, read from design config key BattlePerformanceCacheSize, or 100 if
        /// that key is absent.
        /// </summary>
        private int _cacheSize;
        private int _cacheIndex;
        private int[] _fpsCache;
        private float _minFps;
        private float _maxFps;
        private List<BattlePerformanceChunkData> _chunks;

        public override void Begin()
        {
            base.Begin();

            _cacheIndex = 0;
            // _maxFps holds a delta, not a rate; starting at float.MaxValue means any real delta
            // is smaller.
            _maxFps = float.MaxValue;
            _minFps = 0f;
            _cacheSize = _configService.GetDesignInt("BattlePerformanceCacheSize", 100);
            _fpsCache = new int[_cacheSize];
            _chunks = new List<BattlePerformanceChunkData>();
            _updateService.AddToUpdateQueue(this);
        }

        public override void End()
        {
            base.End();

            // Leaves the update queue before reporting, so no frame adds samples while SendEvent
            // drains them.
            _updateService.RemoveFromUpdateQueue(this);
            SendEvent();
        }

        public void SendEvent()
        {
            Flush();

            int avgFps = 0;
            // Each chunk's average counts equally, so a short final chunk weighs as much as a full
            // one.
            foreach (var t in _chunks)
            {
                avgFps += t.AvgFps;
            }

            // The Flush above always adds a chunk, so _chunks.Count is at least 1 here.
            avgFps /= _chunks.Count;
            // Takes the median of the chunk medians. With medians 40, 55 and 60 sorted, index 3/2
            // = 1 picks 55; for an even count the upper middle is taken.
            _chunks.Sort((a, b) => a.MedFps.CompareTo(b.MedFps));
            int medFps = _chunks[_chunks.Count / 2].MedFps;

            // Cleared so a later SendEvent starts from fresh chunks.
            _chunks.Clear();

            var latency = 0f;
            var latencyMax = 0f;
            var jitter = 0f;
            var outOfOrderPercentage = 0f;

            // If no provider resolves, all four stats stay 0.
            Utils.TryToResolve<IGameNetworkProvider>()?.GetNetworkStats(out latency, out latencyMax, out jitter, out outOfOrderPercentage);

            _analyticsDataProvider.BattlePerformance(latency, latencyMax, jitter, _matchParameters, avgFps, medFps, MinFps, outOfOrderPercentage, _mmService);
        }

        public void DoUpdate(float delta)
        {
            // Every frame is checked against both the best and the worst delta,
            // so the very first frame updates both _maxFps and _minFps.
            if (delta < _maxFps) _maxFps = delta;
            if (delta > _minFps) _minFps = delta;

            // FPS is truncated per frame; a 0.018 s delta gives 55.
            _fpsCache[_cacheIndex] = (int)(1f / delta);
            _cacheIndex++;

            // A full buffer becomes one chunk, and the index restarts at 0.
            if (_cacheIndex >= _cacheSize)
            {
                Flush();
            }
        }

        public int UpdateQueue { get; }

        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }

        public void Flush()
        {
            // Only the filled part is sorted, and the median below is read from this sorted
            // prefix.
            Array.Sort(_fpsCache, 0, _cacheIndex);

            BattlePerformanceChunkData chunk = new BattlePerformanceChunkData();

            int total = 0;
            int medIndex = _cacheIndex / 2;
            for (int i = 0; i < _cacheIndex; i++)
            {
                total += _fpsCache[i];
            }
            // Integer average: samples 58, 60 and 61 total 179, and 179/3 = 59.
            chunk.AvgFps = _cacheIndex == 0 ? 0 : total / _cacheIndex;
            // With no samples, medIndex is 0 and the zeroed buffer yields 0.
            chunk.MedFps = _fpsCache[medIndex];
            _chunks.Add(chunk);

            _cacheIndex = 0;
            // Zeroing makes an empty flush report a median of 0 instead of an old sample.
            Array.Clear(_fpsCache, 0, _cacheSize);
        }

        private class BattlePerformanceChunkData
        {
            public int AvgFps;
            public int MedFps;
        }
    }
}
