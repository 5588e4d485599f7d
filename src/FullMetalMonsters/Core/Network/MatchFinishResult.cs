/*
 * Byte-sized match outcome: Finished, Error, Left or Draw, numbered 0 to 3.
 */
namespace FullMetalMonsters.Core.Network
{
    public enum MatchFinishResult : byte
    {
        Finished,
        Error,
        Left,
        Draw
    }
}
