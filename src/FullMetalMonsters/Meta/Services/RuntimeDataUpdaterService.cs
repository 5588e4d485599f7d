/*
 * Checks the running app version against an update server over gRPC and refreshes four server-held
 * data sets: localization, main config, quality and maps config. For each set it sends the hash
 * the local owner currently holds. When the server answers with a non-empty source, the text is
 * cached as UTF-8 bytes together with the server's hash and then reloaded into its owner through
 * MetaLoader. An empty answer leaves that set untouched. All server replies are routed through the
 * shared Dispatcher and the client via Handle.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Quality;
using Grpc.Core;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Meta.Services
{
    public class RuntimeDataUpdaterService : Service, IDataUpdaterService
    {
        private readonly Protocol.UpdateService.UpdateServiceClient _client;
        private readonly ConfigService _configService;
        private readonly IQualityManager _qualityManager;
        private readonly IMapsConfigsProvider _mapsConfigs;
        private readonly IlocalizationManager _localization;
        private readonly IResourceFactory _resourceFactory;
        private Dispatcher _dispatcher;
        private IProtocolMetaProvider _metaProvider;

        [Inject]
        public RuntimeDataUpdaterService(Protocol.UpdateService.UpdateServiceClient client, ConfigService configService, IQualityManager qualityManager, IMapsConfigsProvider mapsConfigs, IlocalizationManager localization, Dispatcher dispatcher, IProtocolMetaProvider metaProvider, IResourceFactory resourceFactory)
        {
            this._metaProvider = metaProvider;
            this._resourceFactory = resourceFactory;
            _client = client;
            _configService = configService;
            _qualityManager = qualityManager;
            _mapsConfigs = mapsConfigs;
            _localization = localization;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Resolves true only for an Ok result and false for any other result except Invalid. An
        /// Invalid result and transport errors both reject the promise instead of resolving false.
        /// </summary>
        public IPromise<bool> CheckVersion()
        {
            // The Unity player version string is the only thing the server compares here.
            var version = Application.version;
            Debug.Log("Checking version, mine is:" + version);
            var promise = new Promise<bool>();

            _client.CheckVersionAsync(new CheckVersionRequestDto {Version = version}, _metaProvider.GetMetadata())
                .Handle(_dispatcher, _client,
                    (resp, metadata) =>
                    {
                        if (resp.Result == CheckVersionResponseDto.Types.CheckResult.Invalid)
                        {
                            promise.Reject(new Exception("Invalid game version"));
                            return;
                        }

                        promise.Resolve(resp.Result == CheckVersionResponseDto.Types.CheckResult.Ok);
                    },
                    (exception, metadata) =>
                    {
                        promise.Reject(exception);
                    }).Done();
            return promise;
        }

        /// <summary>
        /// Starts all four fetches together and combines them with ThenAll. The returned promise
        /// resolves once every fetch and its reload step has finished, and rejects if any of them
        /// rejects. Each entry pairs a server name with its owner's hash, cache key and Load
        /// method.
        /// </summary>
        public IPromise Request()
        {
            NamedLogger.Log("RuntimeUpdater", "Start update request");

            return Promise.Resolved().ThenAll(() => new IPromise[]
            {
                RequestServerConfig("LOCALIZATION", _localization.Hash).Then(tuple =>
                {
                    // A null Item1 means the server reported this set as current, so nothing is
                    // cached or reloaded and only the completion is logged.
                    if (tuple.Item1 != null)
                    {
                        // The file is cached before the reload, under the same key that MetaLoader
                        // is then given, so the reload reads the entry just written.
                        CachedFileStorage.CacheTextFile("Localization/localizationSource", tuple.Item1, tuple.Item2);
                        MetaLoader.LoadCachedFile(_resourceFactory, "Localization/localizationSource", _localization.Load);
                    }

                    NamedLogger.Log("RuntimeUpdater", "LOCALIZATION updating finished");
                }),
                RequestServerConfig("CONFIG", _configService.Hash).Then(tuple =>
                {
                    if (tuple.Item1 != null)
                    {
                        CachedFileStorage.CacheTextFile("Configs/Config", tuple.Item1, tuple.Item2);
                        MetaLoader.LoadCachedFile(_resourceFactory, "Configs/Config", _configService.Load);
                    }

                    NamedLogger.Log("RuntimeUpdater", "CONFIG updating finished");
                }),
                RequestServerConfig("QUALITY", _qualityManager.Hash).Then(tuple =>
                {
                    if (tuple.Item1 != null)
                    {
                        CachedFileStorage.CacheTextFile("Configs/Quality", tuple.Item1, tuple.Item2);
                        MetaLoader.LoadCachedFile(_resourceFactory, "Configs/Quality", _qualityManager.Load);
                    }

                    NamedLogger.Log("RuntimeUpdater", "QUALITY updating finished");
                }),
                RequestServerConfig("MAPSCONFIG", _mapsConfigs.Hash).Then(tuple =>
                {
                    if (tuple.Item1 != null)
                    {
                        CachedFileStorage.CacheTextFile("Configs/MapsConfig", tuple.Item1, tuple.Item2);
                        MetaLoader.LoadCachedFile(_resourceFactory, "Configs/MapsConfig", _mapsConfigs.Load);
                    }

                    NamedLogger.Log("RuntimeUpdater", "MAPSCONFIG updating finished");
                })
            });
        }

        /// <summary>
        /// Produces a pair of bytes and hash. For example, asking for "CONFIG" with hash "abc" and
        /// getting an empty ConfigSource back resolves to (null, "abc"). A non-empty ConfigSource
        /// resolves to its UTF-8 bytes and the hash the server sent.
        /// </summary>
        private IPromise<RSG.Tuple<byte[], string>> RequestServerConfig(string name, string hash)
        {
            NamedLogger.Log("RuntimeUpdater", $"Start update {name}");
            var result = new Promise<RSG.Tuple<byte[], string>>();

            _client.GetConfigAsync(new ConfigRequest {ConfigHash = hash, Name = name}, _metaProvider.GetMetadata())
                .Handle(_dispatcher, _client,
                    (response, metadata) =>
                    {
                        NamedLogger.Log("RuntimeUpdater", $"Receive {name} response");

                        // Both null and empty count as up to date, because no new source text came
                        // back.
                        if (string.IsNullOrEmpty(response.ConfigSource))
                        {
                            NamedLogger.Log("RuntimeUpdater", $"Response config for {name} is empty, {name} is up to date");
                            result.Resolve(new RSG.Tuple<byte[], string>(null, hash));
                            return;
                        }

                        NamedLogger.Log("RuntimeUpdater", $"Loading updated {name}");
                        result.Resolve(new RSG.Tuple<byte[], string>(System.Text.Encoding.UTF8.GetBytes(response.ConfigSource), response.ConfigHash));
                    },
                    (exception, metadata) =>
                    {
                        // The failure is reported through MetaLoader first and then passed on by
                        // rejecting the promise, which in turn rejects the combined promise in
                        // Request.
                        MetaLoader.HandleAsyncException(exception, "RuntimeUpdater", $"Update {name} failed");
                        result.Reject(exception);
                    }).Done();

            return result;
        }
    }
}
