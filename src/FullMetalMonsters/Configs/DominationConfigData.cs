using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// Domination (conquest) rules; times are in seconds.
    /// </summary>
    [Serializable]
    [ConfigCategory("CommonConfigCategory")]
    public class DominationConfigData : MatchConfigData
    {
        public float CaptureTime = 10;
        public float RecaptureTime = 15;
        public int BeaconsCount = 3;
        public int AllBeaconsScore = 1000;
        public int ScoreCount = 1000;
        public ushort DeathPenalty = 10;
        /// <summary>
        /// Capture speed by the number of capturers, one entry per count from 1.
        /// </summary>
        public List<float> MultiCapturingMultipliers = new List<float> { 1, 2, 2, 2, 2 };
    }
}
