/*
 * Event codes used to tag network payloads. Each value is explicit and starts at 1, so existing
 * codes stay fixed if members are reordered.
 */
namespace FullMetalMonsters.Core.Network
{
    public enum NetworkEvent
    {
        ReportHangar = 1,
        MatchParameters = 2,
        LocationLoaded = 3,
        MatchStarted = 4,
        MatchData = 5,
        MatchFinished = 6,
        ReconnectData = 7,
        MatchPlayersChanged = 8,
        KeepAlive = 9,
    }
}
