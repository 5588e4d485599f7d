namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// NetworkReplacedByBot marks a networked slot whose human player is now controlled by AI.
    /// </summary>
    public enum PlayerType
    {        
        Network, // with human player
        Local, // with human player
        Bot, // with ai
        NetworkReplacedByBot // with replaced ai
    }
}
