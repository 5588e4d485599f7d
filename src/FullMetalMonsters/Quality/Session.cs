/*
 * Accumulates per-frame FPS and quality-level samples under a fixed list of tags and summarizes
 * them.
 */
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.Quality
{
    internal class Session
    {
        private readonly List<string> _tags;
        private readonly List<PerformanceData> _datas = new List<PerformanceData>();
        public Session(IEnumerable<string> tags)
        {
            _tags = tags.ToList();
        }

        public IEnumerable<string> Tags => _tags;

        public void Add(PerformanceData data)
        {
            _datas.Add(data);
        }

        public CollectedData Analyze()
        {
            // Every statistic falls back to 0 when there are no samples. Min and Max use the
            // defaulted overloads, Average is guarded by Any, and Median returns 0 on an empty
            // input. An empty session therefore reports all zeros instead of throwing.
            return new CollectedData() {
                MinFps = _datas.Min(u => u.Fps,0),
                AverageFps = _datas.Any() ? _datas.Average(u => u.Fps): 0f,
                MaxFps = _datas.Max(u => u.Fps,0),
                MedianFps = _datas.Median(u => u.Fps),
                MinQl = _datas.Min(u => u.QualityLevel,0),
                AverageQl = _datas.Any() ? _datas.Average(u => u.QualityLevel) : 0f,
                MaxQl = _datas.Max(u => u.QualityLevel,0),
                MedianQl = _datas.Median(u => u.QualityLevel)
            };
        }
    }
}
