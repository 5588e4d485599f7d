/*
 * Enums for how a match is run and which objective mode it uses.
 */
namespace FullMetalMonsters.Core.Network
{
    public enum MatchType
    {
        Local,
        Network,
        Tutorial
    }

    public enum MatchObjective
    {
        Endless, TDM, FFA, DOM
    }
}
