// Stand-in for the game's Photon room server: at one address in this process, a room for each battle that matchmaking opens, the battle's result reported to the profile server's battle calculation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ExitGames.Client.Photon.LoadBalancing;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Shared;
using Grpc.Core;
using UnityEngine;

namespace Servers
{
    public class RoomServerStandIn : RoomHost
    {
        private readonly ProfileStore _store;
        private readonly BattleCalculationServiceStandIn _calculation;
        private readonly Dictionary<string, EntityWithId> _maps;
        private readonly string _configHash;
        /// <summary>Battles opened by matchmaking (on its threads) that no one has joined yet.</summary>
        private readonly Dictionary<string, MatchParameters> _opened = new Dictionary<string, MatchParameters>();
        private readonly Dictionary<string, BattleRoom> _rooms = new Dictionary<string, BattleRoom>();

        internal RoomServerStandIn(ProfileStore store, BattleCalculationServiceStandIn calculation)
        {
            _store = store;
            _calculation = calculation;
            _maps = ConfigSource.Load(new StreamReader(new MemoryStream(Resources.Load<TextAsset>("Configs/MapsConfig").bytes)))
                .Data().OfType<MapServerConfig>().ToDictionary(m => m.Id, m => (EntityWithId)m);
            // The config's hash as the update service names it, which the client checks the match's against.
            _configHash = Convert.ToHexString(MD5.HashData(Resources.Load<TextAsset>(ConfigService.ConfigXmlPath).bytes));
        }

        public string Address { get; private set; }

        internal void Listen(string address)
        {
            Address = address;
            Listen(address, this);
        }

        /// <summary>
        /// Opens the battle's room for the searching player, with the match parameters that the
        /// game's own server code makes of the battle, and answers its address.
        /// </summary>
        internal FindMatchResponseDto Open(FindMatchResponseDto.Types.LocalBattleCommandDto battle, ServerCallContext context)
        {
            var parameters = _store.Run(context, stored => MatchParametersCreator.Create(battle.BattleId, battle.Map, battle.MaxPlayers,
                (MatchObjective)Enum.Parse(typeof(MatchObjective), battle.Mode), _maps, _store.Config.RawConfigs(),
                new Dictionary<byte, PlayerProfile> { { 1, stored.Profile } }, new UnityLogger(),
                new List<CandidateInfoDto> { new CandidateInfoDto { PlayerId = stored.Profile.PlayerId, Team = 1 } }, battle.IntroBattle, _configHash));
            lock (_opened)
            {
                _opened.Add(battle.BattleId, parameters);
            }
            return new FindMatchResponseDto
            {
                BattleAddress = new FindMatchResponseDto.Types.BattleAddressDto
                {
                    BattleId = battle.BattleId,
                    ServerAddress = Address,
                    ServerRawAddress = Address,
                    MasterAddress = Address,
                    MasterRawAddress = Address,
                    HangarPower = battle.HangarPower
                }
            };
        }

        /// <summary>The first join makes the room, on the main thread that runs its match.</summary>
        public override short Join(LoadBalancingClient client, string roomId, string secret, out int actorNumber)
        {
            lock (_opened)
            {
                if (_opened.Remove(roomId, out var parameters))
                {
                    var room = new GameObject("BattleRoom " + roomId).AddComponent<BattleRoom>();
                    room.Open(this, parameters, _store.Config.RawConfigs(), _maps);
                    _rooms.Add(roomId, room);
                }
            }
            actorNumber = -1;
            return _rooms.TryGetValue(roomId, out var joined) ? joined.Join(client, secret, out actorNumber) : GameDoesNotExist;
        }

        public override void Raise(string roomId, int actorNumber, byte code, object content)
        {
            if (_rooms.TryGetValue(roomId, out var room))
            {
                room.Raise((byte)actorNumber, code, content);
            }
        }

        public override void Left(string roomId, int actorNumber)
        {
            if (_rooms.TryGetValue(roomId, out var room))
            {
                room.Left((byte)actorNumber);
            }
        }

        /// <summary>Each player's result, calculated and kept by the profile server for its BattleResult.</summary>
        internal void Finished(BattleResultDto result, IEnumerable<string> secrets)
        {
            foreach (var secret in secrets)
            {
                _store.Run(secret, stored => _calculation.Calculate(result, stored));
            }
        }

        internal void Closed(string roomId)
        {
            _rooms.Remove(roomId);
        }
    }
}
