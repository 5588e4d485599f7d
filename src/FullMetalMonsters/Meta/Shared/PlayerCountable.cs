using System;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// An amount of one currency (wallet entry, skip price).
    /// </summary>
    [Serializable]
    public class PlayerCountable
    {
        public string Key;
        public int Value;
    }
}
