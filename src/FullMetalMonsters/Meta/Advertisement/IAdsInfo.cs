/*
 * Read-only ad view counts, an interstitial flag, and the state of the video reward restore timer.
 */
using System;

namespace FullMetalMonsters.Meta.Advertisement
{
    public interface IAdsInfo
    {
        int AvailableViews { get; }
        int TotalViews { get; }
        int ViewsByMatch { get; }

        bool IsInterstitial { get; }

        bool IsVideoRewardRestoreTimerActive { get; }

        TimeSpan VideoRewardRestoreTimer { get; }
    }
}
