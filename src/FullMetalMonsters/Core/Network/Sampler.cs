using System.Collections.Generic;

namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// History of the last samples by tick, kept sorted by tick. It holds nothing until Init;
    /// past its size the oldest tick is dropped.
    /// </summary>
    public class Sampler<T> where T : new()
    {
        private List<Sample<T>> _samples;
        private int _size;

        /// <summary>
        /// The player whose history this is.
        /// </summary>
        public byte Id { get; private set; }

        public void Init(int size, byte id = 0)
        {
            _size = size;
            Id = id;
            _samples = new List<Sample<T>>(size);
        }

        /// <summary>
        /// Null until Init.
        /// </summary>
        public List<Sample<T>> GetSamples()
        {
            return _samples;
        }

        /// <summary>
        /// Starts the tick's sample with fresh data, replacing any sample the tick already had.
        /// </summary>
        public Sample<T> CreateSample(uint tick)
        {
            var sample = new Sample<T> {SimulationTick = tick, Data = new T()};
            var index = _samples.FindIndex(s => s.SimulationTick >= tick);
            if (index < 0)
                _samples.Add(sample);
            else if (_samples[index].SimulationTick == tick)
                _samples[index] = sample;
            else
                _samples.Insert(index, sample);

            if (_samples.Count > _size)
                _samples.RemoveAt(0);
            return sample;
        }

        /// <summary>
        /// The sample of exactly this tick, or null.
        /// </summary>
        public Sample<T> GetSample(uint tick)
        {
            return _samples?.Find(s => s.SimulationTick == tick);
        }

        /// <summary>
        /// The latest sample at or before the tick; when all are later, the earliest one. Null only
        /// when there are no samples.
        /// </summary>
        public Sample<T> GetClosestSample(uint tick)
        {
            Sample<T> closest = null;
            foreach (var sample in _samples)
            {
                if (sample.SimulationTick > tick)
                    break;
                closest = sample;
            }

            return closest ?? (_samples.Count > 0 ? _samples[0] : null);
        }

        /// <summary>
        /// The newest tick held, 0 when empty.
        /// </summary>
        public uint GetMaxTick()
        {
            return _samples.Count > 0 ? _samples[_samples.Count - 1].SimulationTick : 0;
        }
    }
}
