/*
 * Describes a match: its players, identifiers, config and location, and the map from instance id
 * to a player and hangar pair that packet decoding relies on. That map is `NonSerialized`, so
 * `PreSer` flattens it into `InstanceToSerData` before serialization, and `PostDeser` rebuilds it
 * afterward. `InjectData` runs through Zenject method injection and resolves preset and map config
 * from `MatchLocation`, `MatchConfig.Objective` and `MapPresentIndex`. Those fields must therefore
 * be set before injection.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Services;
using Zenject;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class MatchPlayer
    {
        public PlayerType PlayerType;
        
        public string PlayerId;
        public string SquadId;
        public string UserName;
        public byte Id;
        public byte Team;
        /// <summary>
        /// Per-player list of `DinoInstance` entries; `PilotsCount` travels alongside it.
        /// </summary>
        public List<Meta.Shared.DinoInstance> Config;
        public byte PilotsCount;
        [NonSerialized] public string RererencePlayerId;
        [NonSerialized] public int Rating;
        [NonSerialized] public bool IsCheater;
        [NonSerialized] public int BotsHosted;
        [NonSerialized] public int SuspitiousPoints;
        public bool IsDisabled;
    }
    
    [Serializable]
    public class PlayerInstanceData
    {
        public byte InstanceId;
        public byte PlayerId;
        public byte HangarId;
    }

    [Serializable]
    public class MatchParameters
    {
        public List<MatchPlayer> Players = new List<MatchPlayer>();
        public string MatchId;
        public MatchConfigData MatchConfig;
        public string ConfigHash = string.Empty;
        public byte MapPresentIndex;
        public string MatchLocation;
        public MatchType MatchType;
        [NonSerialized] public MatchPresetConfig MatchPresetConfig;
        [NonSerialized] public MapConfigData MapConfigData;
        [NonSerialized] public BotMatchPreset BotPreset;
        
        [NonSerialized] public Dictionary<byte, Configs.SerializableKeyValuePair<byte, byte>> InstancesMap = new Dictionary<byte, Configs.SerializableKeyValuePair<byte, byte>>();
        
        /// <summary>
        /// The serialized form of `InstancesMap`, one row per entry. It is kept in step only by
        /// calling `PreSer` before writing and `PostDeser` after reading.
        /// </summary>
        public List<PlayerInstanceData> InstanceToSerData = new List<PlayerInstanceData>();

        /// <summary>
        /// Rebuilds the list from the map on each call, so rows left over from a previous call do
        /// not remain.
        /// </summary>
        public void PreSer()
        {
            InstanceToSerData.Clear();
            foreach (KeyValuePair<byte, Configs.SerializableKeyValuePair<byte, byte>> pair in InstancesMap)
            {
                InstanceToSerData.Add(new PlayerInstanceData()
                {
                    InstanceId = pair.Key,
                    PlayerId = pair.Value.Key,
                    HangarId = pair.Value.Value,
                });
            }
        }
        
        /// <summary>
        /// Uses `Dictionary.Add`, which throws on a key that is already present. It should
        /// therefore run once, on a map that does not yet hold these instance ids.
        /// </summary>
        public void PostDeser()
        {
            foreach (PlayerInstanceData pair in InstanceToSerData)
            {
                InstancesMap.Add(pair.InstanceId, new Configs.SerializableKeyValuePair<byte, byte>(pair.PlayerId, pair.HangarId));
            }
        }
        
       
        [Inject]
        public void InjectData(IMapsConfigsProvider mapsConfigProvider, ConfigService configService)
        {
            MapServerConfig server = mapsConfigProvider.GetMaps().Find(conf => conf.Id == MatchLocation);
            MatchObjectiveConfig objConfig = server.ObjectivesConfig.Find(obj => obj.Mode == MatchConfig.Objective);
            // Endless matches have no objective config of their own and use the FFA objective's
            // presets.
            if (MatchConfig.Objective == MatchObjective.Endless)
            {
                objConfig = server.ObjectivesConfig.Find(obj => obj.Mode == MatchObjective.FFA);
            }

            // `MapPresentIndex` selects a preset by position, so it must be below the preset
            // count.
            MatchPresetConfig = objConfig.Presets[MapPresentIndex];
            
            // Map config is looked up by the key "ID_" followed by the location string.
            MapConfigData = configService.Get<MapConfigData>($"ID_{MatchLocation}");
        }
    }

    [Serializable]
    public class MatchResult
    {
        public uint MatchLength;
        public MatchFinishResult MatchFinishResult;
        public MatchFinishReason FinishReason;
        public byte WinnerTeam;
        
        /// <summary>
        /// Fixed 42-bit layout: a 32-bit length, then 2 bits for the finish result (values 0–3), 3
        /// bits for the reason (0–7) and 5 bits for the winner team. Any enum value above these
        /// ranges would lose its high bits.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteUint(MatchLength);
            packer.WriteByte((byte)MatchFinishResult, 2);
            packer.WriteByte((byte)FinishReason, 3);
            packer.WriteByte(WinnerTeam, 5);//up to 32 teams
        }

        public void Deser(IBitPacker packer)
        {
            MatchLength = packer.ReadUint();
            MatchFinishResult = (MatchFinishResult)packer.ReadByte(2);
            FinishReason = (MatchFinishReason)packer.ReadByte(3);
            WinnerTeam = packer.ReadByte(5);
        }
    }

    [Serializable]
    public class PersonalScore
    {
        public byte Kills;
        public List<byte> DeadSlots = new List<byte>();
    }
    
}
