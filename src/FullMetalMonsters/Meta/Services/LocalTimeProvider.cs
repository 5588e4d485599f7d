/*
 * Tracks the current time by pairing a UTC DateTime with Unity's realtimeSinceStartup and adding
 * the real seconds elapsed since then; SetTime moves that pairing to a supplied time.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;

namespace FullMetalMonsters.Meta.Services
{
    public class LocalTimeProvider : ITimeProvider
    {
        private KeyValuePair<float, DateTime> _start;

        public LocalTimeProvider()
        {
            _start = new KeyValuePair<float, DateTime>(Time.realtimeSinceStartup, DateTime.UtcNow);
        }

        public DateTime GetNow()
        {
            // Example: anchored at 100 s with 12:00:00, a reading of 160 s returns 12:01:00.
            return _start.Value + TimeSpan.FromSeconds(Time.realtimeSinceStartup - _start.Key);
        }

        public void SetTime(DateTime now)
        {
            _start = new KeyValuePair<float, DateTime>(Time.realtimeSinceStartup, now);
        }
    }
}
