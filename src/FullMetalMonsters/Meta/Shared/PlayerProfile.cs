using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// The player's saved state, read and written as JSON (ProfileUpdater.WorkedVersion). Level,
    /// experience, pilots and every currency are wallet entries; dates are Unix seconds (UTC).
    /// </summary>
    [Serializable]
    public class PlayerProfile
    {
        private const string LevelId = "ID_PRIMARY_LVL";

        public string PlayerId;
        public string Nickname;
        public long RegDate;
        public long UpdateDate;
        public int BattlesCount;
        public bool Payer;
        /// <summary>
        /// Real money spent, in cents.
        /// </summary>
        public int Cents;
        /// <summary>
        /// Monsters taken into battle.
        /// </summary>
        public List<DinoInstance> Hangar = new List<DinoInstance>();
        public PlayerStorage Storage = new PlayerStorage();
        public List<PlayerCountable> Wallet = new List<PlayerCountable>();
        public List<UpgradeInfo> UpgradesTimers = new List<UpgradeInfo>();
        /// <summary>
        /// When each regenerating currency (ad tokens) is next restored, in Unix seconds.
        /// </summary>
        public List<SerializableKeyValuePair<string, long>> CurrencyRegenerationTS = new List<SerializableKeyValuePair<string, long>>();

        public int GetLvl()
        {
            return this.GetCurrency(LevelId);
        }

        public override string ToString()
        {
            return $"Profile {PlayerId} {Nickname} lvl {GetLvl()}";
        }
    }
}
