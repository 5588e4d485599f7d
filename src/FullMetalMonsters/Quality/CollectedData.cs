/*
 * Holds summary statistics for frame rate and quality level, with a minimum, maximum, average and
 * median for each, and formats them as a single text line.
 */
using UnityEngine;


namespace FullMetalMonsters.Quality
{
    public class CollectedData
    {
        public float MinFps;
        public float AverageFps;
        public float MedianFps;
        public float MaxFps;

        public float MinQl;
        public float AverageQl;
        public float MedianQl;
        public float MaxQl;

        public override string ToString()
        {
            // Each value is printed with one decimal, so 29.96 shows as 30.0. The text order is
            // min, max, average, median, which differs from the field order.
            return string.Format("FPS [Min {0:F1}, Max {1:F1}, Av. {2:F1}, Med {3:F1}] Quality [Min {4:F1}, Max {5:F1}, Av. {6:F1}, Med {7:F1}]",
                MinFps, MaxFps, AverageFps, MedianFps,
                MinQl, MaxQl, AverageQl, MedianQl);
        }
    }
}
