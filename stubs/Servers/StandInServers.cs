// Stand-in for the game's profile and matchmaking servers: gRPC servers on 127.0.0.1 with test TLS certificates, answering from the data the program ships, and the Photon room server beside them.
using System;
using System.IO;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using Grpc.Core;
using UnityEngine;

namespace Servers
{
    public static class StandInServers
    {
        private const string Host = "127.0.0.1";

        /// <summary>
        /// Starts both servers; a port of 0 takes a free one, which the result reports.
        /// </summary>
        public static RunningServers Start(int profilePort = 0, int matchmakingPort = 0)
        {
            var config = new ConfigService();
            config.Load(Resources.Load<TextAsset>(ConfigService.ConfigXmlPath).bytes, string.Empty);
            var store = new ProfileStore(config);
            var calculation = new BattleCalculationServiceStandIn(store);
            var rooms = new RoomServerStandIn(store, calculation);

            var profile = new Server
            {
                Services =
                {
                    ProfileService.BindService(new ProfileServiceStandIn(store)),
                    ProfileCreateService.BindService(new ProfileCreateServiceStandIn(store)),
                    FullMetalMonsters.Meta.Protocol.UpdateService.BindService(new UpdateServiceStandIn()),
                    InAppService.BindService(new InAppServiceStandIn()),
                    SocialService.BindService(new SocialServiceStandIn(store)),
                    CheatsProfileService.BindService(new CheatsProfileServiceStandIn(store)),
                    AdsService.BindService(new AdsServiceStandIn(store)),
                    BattleCalculationService.BindService(calculation)
                },
                Ports = { new ServerPort(Host, profilePort, Credentials()) }
            };
            var matchmaking = new Server
            {
                Services = { ClientMatchmakingService.BindService(new MatchmakingServiceStandIn(rooms)) },
                Ports = { new ServerPort(Host, matchmakingPort, Credentials()) }
            };
            profile.Start();
            matchmaking.Start();
            // The Photon server's address, as the environment config names it.
            rooms.Listen(Host);
            return new RunningServers(profile, matchmaking, rooms);
        }

        /// <summary>
        /// A test certificate file: ca.pem (the test CA), server.pem, server-key.pem, client.pem,
        /// client-key.pem.
        /// </summary>
        public static string CertPath(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, "certs", name);
        }

        private static ServerCredentials Credentials()
        {
            return new SslServerCredentials(
                new[] { new KeyCertificatePair(File.ReadAllText(CertPath("server.pem")), File.ReadAllText(CertPath("server-key.pem"))) },
                File.ReadAllText(CertPath("ca.pem")),
                SslClientCertificateRequestType.RequestAndRequireAndVerify);
        }
    }
}
