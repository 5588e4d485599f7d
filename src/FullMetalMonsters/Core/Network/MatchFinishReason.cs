/*
 * Why a match ended, stored in one byte: Kills, Score, Time or Left.
 */
namespace FullMetalMonsters.Core.Network
{
    public enum MatchFinishReason : byte
    {
        Kills, 
        Score,
        Time,
        Left
    }
}
