// Stand-in for one battle's room on the game's Photon server: its actors' connections, and the game's own match server code (GameServer/) for the battle's parameters, run on the main thread as OfflineNetworkService runs it inside the client.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using LZ4;
using UnityEngine;

namespace Servers
{
    public class BattleRoom : MonoBehaviour, IEventsSender, IActorsProvider
    {
        private readonly Dictionary<byte, LoadBalancingClient> _actors = new Dictionary<byte, LoadBalancingClient>();
        private readonly Dictionary<byte, string> _secrets = new Dictionary<byte, string>();
        private readonly List<byte> _active = new List<byte>();
        private RoomServerStandIn _server;
        private MatchParameters _parameters;
        private AndroidClientMultithreadedScheduler _scheduler;
        private Game_TDM _game;
        private bool _started;

        /// <summary>The match of the battle's objective; the room's object outlives the client's scene loads.</summary>
        internal void Open(RoomServerStandIn server, MatchParameters parameters, Dictionary<string, EntityWithId> config, Dictionary<string, EntityWithId> maps)
        {
            _server = server;
            _parameters = parameters;
            _scheduler = new AndroidClientMultithreadedScheduler(new DisposableCoroutineRunner(gameObject.AddComponent<DontDestroyOnLoadGO>()));
            var type = parameters.MatchConfig.Objective switch
            {
                MatchObjective.DOM => typeof(Conquest),
                MatchObjective.FFA => typeof(Game_FFA),
                MatchObjective.Endless => typeof(Game_Endless),
                _ => typeof(Game_TDM)
            };
            _game = (Game_TDM)Activator.CreateInstance(type, config, maps, parameters, _scheduler, this, this, new UnityLogger(), new GameSettings());
            _game.OnMatchResultReady += result => _server.Finished(result, _secrets.Values);
            _game.OnMatchFinished += End;
        }

        /// <summary>The player joins as its actor number (its id in the battle); the first join starts the match's setup.</summary>
        internal short Join(LoadBalancingClient client, string secret, out int actorNumber)
        {
            var actor = _parameters.Players.Find(p => p.PlayerId == client.UserId).Id;
            actorNumber = actor;
            var first = _actors.Count == 0;
            _actors[actor] = client;
            _secrets[actor] = secret;
            if (!_active.Contains(actor))
            {
                _active.Add(actor);
            }
            if (first)
            {
                _game.InitiateMatch();
            }
            else
            {
                _game.ActorJoined(actor);
            }
            return 0;
        }

        /// <summary>
        /// Match data goes to the match; the location loaded starts the match, or, once started,
        /// brings the actor back into it.
        /// </summary>
        internal void Raise(byte actor, byte code, object content)
        {
            if (code == (byte)NetworkEvent.MatchData)
            {
                _game.ProcessDataFromPlayer(actor, LZ4Codec.Unwrap((byte[])content, 0));
            }
            else if (code == (byte)NetworkEvent.LocationLoaded && _started)
            {
                _game.ProcessReconnectFromPlayer(actor);
            }
            else if (code == (byte)NetworkEvent.LocationLoaded)
            {
                _started = true;
                _game.MatchStarted();
            }
        }

        /// <summary>The actor is inactive until it rejoins.</summary>
        internal void Left(byte actor)
        {
            if (_active.Remove(actor))
            {
                _game.ActorLeft(actor);
            }
        }

        /// <summary>The connections of the room's actors drop, as a lost network drops them.</summary>
        public void DropConnections()
        {
            _active.ToList().ForEach(actor => Drop(actor, DisconnectCause.TimeoutDisconnect));
        }

        /// <summary>The room goes: its connections drop and its match ends unfinished.</summary>
        public void Close()
        {
            DropConnections();
            End();
        }

        public void AddToSendQueue(byte eventCode, object data = null, int? actorId = null, bool reliable = true)
        {
            var bytes = data is string text ? Encoding.UTF8.GetBytes(text) : (byte[])data;
            var parameters = new Dictionary<byte, object>();
            if (bytes != null)
            {
                parameters[245] = LZ4Codec.Wrap(bytes, 0, bytes.Length);
            }
            foreach (var actor in _active.Where(a => actorId == null || a == actorId))
            {
                RoomHost.Send(_actors[actor], new EventData { Code = eventCode, Parameters = parameters });
            }
        }

        /// <summary>No one else searches for a battle with this stand-in's matchmaking.</summary>
        public void FindAdditionalPlayers(CancellationToken token, int count)
        {
        }

        public List<byte> ActiveActorsNr => _active.ToList();

        public List<byte> InactiveActorsNr => _actors.Keys.Except(_active).ToList();

        public void Disconnect(byte actorNr)
        {
            Drop(actorNr, DisconnectCause.DisconnectByServerLogic);
        }

        public void OnCheaterDetected(byte actorNr, string reason)
        {
            Debug.LogWarning($"[BattleRoom] actor {actorNr} cheats: {reason}");
        }

        private void Drop(byte actor, DisconnectCause cause)
        {
            RoomHost.Drop(_actors[actor], cause);
            Left(actor);
        }

        private void End()
        {
            _server.Closed(_parameters.MatchId);
            _game.Dispose();
            _scheduler.Dispose();
            Destroy(gameObject);
        }
    }
}
