/*
 * Disposable contract for loading-screen state: total and ready player counts plus debug text.
 */
using System;

namespace FullMetalMonsters.UI
{
    public interface IGameplayLoading : IDisposable
    {
        int TotalPlayers { get; set; }
        int ReadyPlayers { get; set; }
        string DebugTextPlayers { get; set; }
    }
}
