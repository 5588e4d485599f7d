// Stand-in for the matchmaking server's ClientMatchmakingService: every search is answered with a local battle against bots, on a map of the shipped maps config, taking turns through its modes, or, with GAME_ONLINE_BATTLES set, with the address of that battle's room on the room server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Matchmaking.Protocol;
using Grpc.Core;
using UnityEngine;

namespace Servers
{
    internal class MatchmakingServiceStandIn : ClientMatchmakingService.ClientMatchmakingServiceBase
    {
        private readonly RoomServerStandIn _rooms;
        private int _searches;

        public MatchmakingServiceStandIn(RoomServerStandIn rooms)
        {
            _rooms = rooms;
        }

        /// <summary>
        /// The asked location and objective when the client names them (else the first map, and
        /// its objectives in turn: each search that names none gets the next), and the asked
        /// player count (else one per spawn point).
        /// </summary>
        public override Task FindMatch(FindMatchRequestDto request, IServerStreamWriter<FindMatchResponseDto> responseStream, ServerCallContext context)
        {
            string Attribute(string key) => request.Attributes.FirstOrDefault(a => a.Key == key)?.Value;

            var maps = ConfigSource.Load(new StreamReader(new MemoryStream(Resources.Load<TextAsset>("Configs/MapsConfig").bytes)))
                .Data().OfType<MapServerConfig>().ToList();
            var map = maps.Find(m => m.Id == Attribute("Location")) ?? maps[0];
            var mode = Attribute("Objective") ?? map.ObjectivesConfig[(Interlocked.Increment(ref _searches) - 1) % map.ObjectivesConfig.Count].Mode.ToString();
            var objective = map.ObjectivesConfig.Find(o => o.Mode.ToString() == mode) ?? map.ObjectivesConfig[0];
            var players = Attribute("RequiredPlayers");
            var battle = new FindMatchResponseDto
            {
                LocalBattle = new FindMatchResponseDto.Types.LocalBattleCommandDto
                {
                    BattleId = Guid.NewGuid().ToString(),
                    Map = map.Id,
                    Mode = mode,
                    MaxPlayers = players != null ? int.Parse(players) : objective.Presets[0].InitialSpawnPoints.Count
                }
            };
            return responseStream.WriteAsync(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_ONLINE_BATTLES"))
                ? battle : _rooms.Open(battle.LocalBattle, context));
        }
    }
}
