using System;

namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// A fixed ring of samples keyed by tick or packet id: a key takes slot key % size, replacing
    /// whatever older key held it.
    /// </summary>
    public class CircularSampler<T> where T : new()
    {
        private Sample<T>[] _samples;

        public void Init(int size)
        {
            _samples = new Sample<T>[size];
        }

        public Sample<T> CreateSample(uint key)
        {
            var sample = new Sample<T> {SimulationTick = key, Data = new T()};
            _samples[key % _samples.Length] = sample;
            return sample;
        }

        /// <summary>
        /// Null when the key's slot is empty or was taken by another key.
        /// </summary>
        public Sample<T> GetSample(uint key)
        {
            var sample = _samples[key % _samples.Length];
            return sample != null && sample.SimulationTick == key ? sample : null;
        }

        public void Clear()
        {
            Array.Clear(_samples, 0, _samples.Length);
        }
    }
}
