namespace FullMetalMonsters.GameServer
{
    /// <summary>
    /// The match server's names for the events it sends; each value is the client's
    /// NetworkEvent of the same meaning.
    /// </summary>
    public enum EventCode : byte
    {
        MatchParams = 2,
        MatchStart = 4,
        MatchSync = 5,
        MatchResult = 6,
        MatchReconnect = 7,
        MatchEntity = 8
    }
}
