using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FullMetalMonsters.Configs;
using static FullMetalMonsters.Configs.ConfigSource;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Facebook;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Shared.Commands;
using FullMetalMonsters.Social;
using FullMetalMonsters.Store;
using Grpc.Core;
using UnityEngine;
using Zenject;
using DateTime = System.DateTime;
using TimeSpan = System.TimeSpan;

namespace FullMetalMonsters.Meta.Installers
{
    public class InitialMetaInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Logs realtime timestamps at the start and end of installation so the time spent here
            // can be measured.
            Debug.Log($"[LoadingTime] Initial meta installer Stated:{Time.realtimeSinceStartup}");

            // Resolve needs GameEnvConfig to be bound already, in this container or a parent one.
            // Otherwise installation throws here.
            var gameEnvConfig = Container.Resolve<GameEnvConfig>();
            var appConfig = GetComponent<ApplicationConfig>();

            Container.Bind<AppmetricaConfig>().FromInstance(gameEnvConfig.AppmetricaConfig).AsSingle();

            Container.Bind<ApplicationConfig>().FromInstance(appConfig).AsSingle();

            Container.BindInterfacesAndSelfTo<ProfileEditor>().AsSingle();
            InstallProfileCommands();
            
            Container.BindInterfacesAndSelfTo<LocalTimeProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<TimersUpdateService>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<ProfileHardResponseProcessor>().AsSingle();

            // The credentials are built before the mode branch because MMService receives them in
            // both online and offline modes. They combine the root certificate with a client
            // certificate and key pair for mutual TLS.
            var certificate = gameEnvConfig.PrivateCert.text;
            var key = gameEnvConfig.PrivateKey.text;
            var sslCredentials = new SslCredentials(gameEnvConfig.RootCert.text,
                new KeyCertificatePair(certificate, key));

            // UseOnlineMode is read from the type, not from the appConfig instance fetched above.
            if (ApplicationConfig.UseOnlineMode)
            {
                Container.BindInterfacesAndSelfTo<OnlinePlayerProfileProvider>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<OnlineCommandsProcessor>().AsSingle().NonLazy();
                // BindInterfacesTo exposes only the interfaces, so RuntimeDataUpdaterService
                // cannot be resolved by its concrete type.
                Container.BindInterfacesTo<RuntimeDataUpdaterService>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<InAppPurchasingService>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<InAppApplyer>().AsSingle();

                // CreateChannel runs immediately, so the network connection is attempted during
                // installation, not on first use.
                Container.Bind<Channel>().FromInstance(CreateChannel(gameEnvConfig, sslCredentials)).AsSingle();

                // FromMethod with AsSingle builds each client once, on first resolve, using the
                // one shared Channel.
                Container.Bind<InAppService.InAppServiceClient>().FromMethod(CreateClientBase<InAppService.InAppServiceClient>).AsSingle();
                Container.Bind<ProfileService.ProfileServiceClient>().FromMethod(CreateClientBase<ProfileService.ProfileServiceClient>).AsSingle();
                Container.Bind<ProfileCreateService.ProfileCreateServiceClient>().FromMethod(CreateClientBase<ProfileCreateService.ProfileCreateServiceClient>).AsSingle();
                Container.Bind<CheatsProfileService.CheatsProfileServiceClient>().FromMethod(CreateClientBase<CheatsProfileService.CheatsProfileServiceClient>).AsSingle();
                Container.Bind<BattleCalculationService.BattleCalculationServiceClient>().FromMethod(CreateClientBase<BattleCalculationService.BattleCalculationServiceClient>).AsSingle();
                Container.Bind<SocialService.SocialServiceClient>().FromMethod(CreateClientBase<SocialService.SocialServiceClient>).AsSingle();
                Container.Bind<AdsService.AdsServiceClient>().FromMethod(CreateClientBase<AdsService.AdsServiceClient>).AsSingle();
                Container.Bind<Protocol.UpdateService.UpdateServiceClient>().FromMethod(CreateClientBase<Protocol.UpdateService.UpdateServiceClient>).AsSingle();

                Container.BindInterfacesAndSelfTo<SocialProfileConnection>().AsSingle();
            }
            else
            {
                Container.BindInterfacesAndSelfTo<OfflinePlayerProfileProvider>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<OfflineCommandsProcessor>().AsSingle().NonLazy();
                Container.BindInterfacesTo<OfflineDataUpdaterService>().AsSingle();
                Container.BindInterfacesTo<OfflineInAppPurchasing>().AsSingle();
                Container.BindInterfacesAndSelfTo<OfflineSocialConnection>().AsSingle();
            }

            Container.BindInterfacesTo<StoreService>().AsSingle();
            Container.Bind<ProfileUpdaterService>().FromNewComponentOn(gameObject).AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<AppsFlyerService>().AsSingle();
            Container.BindInterfacesAndSelfTo<FacebookService>().AsSingle();

            // Only MMService receives these credentials, so other consumers requesting
            // SslCredentials get nothing from this binding.
            Container.Bind<SslCredentials>().FromInstance(sslCredentials).AsSingle().WhenInjectedInto<MMService>();
            Container.BindInterfacesAndSelfTo<MMService>().AsSingle().NonLazy();

            Container.BindInterfacesAndSelfTo<AnalyticsService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AnalyticsDataProvider>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialService>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<HangarNavigation>().AsSingle();

            Debug.Log($"[LoadingTime] App initial meta finished:{Time.realtimeSinceStartup}");
        }

        /// <summary>
        /// Builds a gRPC client through its constructor that takes the channel, then records that
        /// channel in MetaExtensions.ChannelsMap keyed by the client. A client type with no such
        /// constructor makes Activator.CreateInstance throw.
        /// </summary>
        private static TClient CreateClientBase<TClient>(InjectContext ctx) where TClient : ClientBase
        {
            var channel = ctx.Container.Resolve<Channel>();
            var client = (TClient)Activator.CreateInstance(typeof(TClient), channel);

            MetaExtensions.ChannelsMap[client] = channel;

            return client;
        }

        /// <summary>
        /// Binds CommandsFactory, then every concrete BaseProfileCommand subtype that
        /// GetAllSubTypes returns. Each command is bound as transient, so each resolve yields a
        /// fresh instance.
        /// </summary>
        private void InstallProfileCommands()
        {
            Container.BindInterfacesAndSelfTo<CommandsFactory>().AsSingle();

            var commandsTypes = XmlConfigSource.GetAllSubTypes(typeof(BaseProfileCommand));

            foreach (var commandsType in commandsTypes)
            {
                // GetConstructor with an empty type array finds only a public parameterless
                // constructor. A command that takes only constructor arguments is therefore logged
                // and skipped rather than bound.
                if (commandsType.IsAbstract || commandsType.GetConstructor(new Type[] { })==null)
                {
                    Debug.LogWarning("Skip command " + commandsType.Name);
                    continue;
                }

                Container.Bind(commandsType).ToSelf().FromNew().AsTransient();
            }
        }

        /// <summary>
        /// Tries the primary profile server and then each failover, and returns the first channel
        /// that reaches Ready within three seconds. Failover entries are "host:port" strings, so
        /// "backup:5000" becomes ("backup", 5000). An entry without a colon, or with a non-numeric
        /// port, throws while the list is built.
        /// </summary>
        private static Channel CreateChannel(GameEnvConfig env, SslCredentials channelCredentials)
        {
            var addresses = new List<SerializableKeyValuePair<string, int>>
            {
                new SerializableKeyValuePair<string, int>(env.ProfileServerAddress, env.ProfileServerPort)
            };

            addresses.AddRange(env.FailoverServers.Select(u =>
                {
                    var split = u.Split(':');

                    return new SerializableKeyValuePair<string, int>(split[0], int.Parse(split[1]));
                })
            );

            // trying to connect to each of address
            foreach (var address in addresses)
            {
                Debug.Log($"Connecting to profile server: {address.Key}:{address.Value}");

                var channel = new Channel(address.Key, address.Value, channelCredentials);
                try
                {
                    // Wait blocks the installing thread. With the primary and two failovers all
                    // unreachable, installation can stall about nine seconds before falling
                    // through.
                    channel.ConnectAsync(DateTime.UtcNow + TimeSpan.FromSeconds(3)).Wait();
                }
                catch (TaskCanceledException)
                {
                    // A failed or timed-out attempt moves on to the next address instead of
                    // aborting installation.
                    continue;
                }
                catch (Exception exc)
                {
                    Debug.LogException(exc);
                    continue;
                }

                // A connect call that returns without an exception is still checked, and only a
                // Ready channel is returned.
                if (channel.State == ChannelState.Ready)
                {
                    Debug.Log($"Connecting to profile server: {address.Key}:{address.Value} SUCCESS");
                    return channel;
                }
                
                Debug.LogWarning($"Connecting to profile server: {address.Key}:{address.Value} FAILED");
            }
            
            // When no address connects, a new unconnected channel to the primary server is
            // returned, so the clients can still be constructed.
            return new Channel(addresses[0].Key, addresses[0].Value, channelCredentials);
        }
    }
}
