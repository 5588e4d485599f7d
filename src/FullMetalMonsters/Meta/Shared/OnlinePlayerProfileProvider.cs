/*
 * Loads the player profile from a gRPC backend and hands it out through promises, guided by a
 * three-state machine. GetProfile returns the in-flight promise if there is one, the loaded
 * profile once connected, or otherwise starts InitProfile. With no stored secret key, InitProfile
 * creates a profile keyed by the device identifier. With a stored key, it fetches the profile and
 * meanwhile applies a locally cached copy. Each success handler sets the server time, reads the
 * protocol version from the response metadata, updates the profile and resolves the shared
 * promise. The stored key also goes into the request metadata, which reading or setting AuthKey
 * builds.
 */
using System;
using System.Linq;
using Facebook.Unity;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using static FullMetalMonsters.Meta.Protocol.ProfileService;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Newtonsoft.Json;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Meta.Shared
{
    internal class OnlinePlayerProfileProvider : PlayerProfileProviderBase, IProtocolMetaProvider, IAuthProfileProvider, IProfileProvider
    {
        private readonly ProfileCreateService.ProfileCreateServiceClient _profileCreateService;
        private readonly ProfileServiceClient _profileServiceClient;
        private readonly AnalyticsDataProvider _analytics;
        /// <summary>
        /// Starts as Init, the enum's default value, so the first GetProfile call always goes
        /// through InitProfile.
        /// </summary>
        private States _currentState;
        private readonly Dispatcher _dispatcher;
        private readonly ITimeProvider _timeProvider;
        /// <summary>
        /// Stays null until a non-empty secret key has been read or set, and then carries that key
        /// on every request.
        /// </summary>
        private Metadata _metadata;
        /// <summary>
        /// Non-null only while a create or get request is pending, so that concurrent GetProfile
        /// callers share one request.
        /// </summary>
        private Promise<PlayerProfile> _connectPromise;
        
        /// <summary>
        /// Before a key exists, each call builds a fresh default set with no secret id, as the
        /// create-profile request does.
        /// </summary>
        public Metadata GetMetadata()
        {
            return _metadata ?? CreateDefault();
        }
        
        /// <summary>
        /// The headers ask for gzip request encoding and tag the client with the application
        /// version and a store code.
        /// </summary>
        private static Metadata CreateDefault()
        {
            return new Metadata
            {
                { "grpc-internal-encoding-request", "gzip" },
                { "rpc-client-ver", Application.version },
                { "rpc-client-store", "GP" }
            };
        }

        public OnlinePlayerProfileProvider(ConfigService configService, 
            ProfileServiceClient profileServiceClient, 
            ProfileCreateService.ProfileCreateServiceClient profileCreateService, 
            SocialService.SocialServiceClient socialService,
            ISettingsStorage settingsStorage, 
            AnalyticsDataProvider analytics, 
            Dispatcher dispatcher, 
            ITimeProvider timeProvider): base(configService, settingsStorage)
        {
            _profileServiceClient = profileServiceClient;
            _profileCreateService = profileCreateService;
            _analytics = analytics;
            _dispatcher = dispatcher;
            _timeProvider = timeProvider;
        }

        /// <summary>
        /// Builds the metadata only once: a later call with a different key changes nothing unless
        /// _metadata was first cleared, which the AuthKey setter does.
        /// </summary>
        private void CreateMetadata(string secretKey)
        {
            if (_metadata==null)
            {
                _metadata = CreateDefault();
                _metadata.Add("rpc-secret-id", secretKey);
                NamedLogger.Log("OnlineProfileProvider", $"Generate metadata : {_metadata}");
            }
        }

        /// <summary>
        /// Deleting the stored secret key means the next InitProfile takes the create-profile path
        /// again.
        /// </summary>
        public override void CleanLocalSave()
        {
            base.CleanLocalSave();
            PlayerPrefsUtils.Delete<CachedSecretKey>(SettingsStorage);
        }

        public override void TriggerUpdate()
        {
            // Analytics sees the profile before the base class runs its update.
            _analytics.OnProfileUpdated(Profile);
            base.TriggerUpdate();
        }

        public override IPromise<PlayerProfile> GetProfile(bool forceRebindConfigs, bool forceReload)
        {
            NamedLogger.Log("OnlineProfileProvider", "Requesting profile");
            // The pending-request check comes first, so forceReload is ignored while a request is
            // in flight.
            if (_connectPromise!=null)
            {
                NamedLogger.Log("OnlineProfileProvider", "Returns exist request");
                return _connectPromise;
            }
            else if (_currentState==States.Connected && forceReload)
            {
                NamedLogger.Log("OnlineProfileProvider", "Force reload profile");
                // Dropping back to Init makes the switch below send a fresh request instead of
                // returning the held profile.
                _currentState = States.Init;
            }
            switch (_currentState)
            {
                case States.Connected:
                    NamedLogger.Log("OnlineProfileProvider", "State==connected, requesting exist profile");
                    return GetCurrentProfile(forceRebindConfigs);

                case States.Init:
                    return InitProfile();
                
                // A Connect state with no pending promise follows a failed request, so it retries
                // the same way as Init.
                case States.Connect:
                    return InitProfile();
                
                default:
                    throw new Exception("Invalid state");
           
            }

        }

        /// <summary>
        /// Makes no network call: it wraps the profile already held, after optionally re-pointing
        /// its config references.
        /// </summary>
        private IPromise<PlayerProfile> GetCurrentProfile(bool bindConfig)
        {
            return new Promise<PlayerProfile>((resolver, reject) =>
            {
                if (bindConfig)
                {
                    NamedLogger.Log("OnlineProfileProvider", "Force rebinding configs");
                    PlayerProfileUtils.UpdateConfigReferences(Profile, ConfigService);

                }
                NamedLogger.Log("OnlineProfileProvider", $"Returns {Profile}");
                resolver(Profile);
            });
        }

        private IPromise<PlayerProfile> InitProfile()
        {
            NamedLogger.Log("OnlineProfileProvider", "State==init, create new request");
            // Created before the requests so that the handlers can resolve or reject it and every
            // caller in between gets the same instance.
            _connectPromise = new Promise<PlayerProfile>();

            UnityEngine.Debug.LogFormat("Requesting profile");
            _currentState = States.Connect;
            // Reading AuthKey also builds the metadata when a key is stored, so the GetMetadata
            // call in the else branch carries the secret id.
            if (string.IsNullOrEmpty(AuthKey))
            {
                _analytics.OnProfileCreation("start");
                NamedLogger.Log("OnlineProfileProvider", "Haven't Key, will send request to new profile");
                var request = new CreateProfileRequest
                {
                    SecretKey = SystemInfo.deviceUniqueIdentifier
                };

                Action<CreateProfileResponse, int> responseHandler =
                    (response, ver) =>
                    {
                        NamedLogger.Log("OnlineProfileProvider", "Save key");
                        // The setter persists the server-issued key and rebuilds the metadata, so
                        // later requests are authenticated with it.
                        AuthKey = response.SecretKey;

                        NamedLogger.Log("OnlineProfileProvider", "Reading profile from response");
                        UpdatePlayerProfile(response.JsonProfile, ver);
                        _currentState = States.Connected;
                        var variable = ConfigService.Get<DesignVariableConfigData>("ShowFakeBonus");
                        // The null-conditional yields null when the config entry is missing, so
                        // the flag is only stored when the variable exists and is true.
                        if (variable?.GetBool(false) == true)
                        {
                            SettingsStorage.Set("ShowFakeBonus", 1);
                        }

                        NamedLogger.Log("OnlineProfileProvider", $"Returns {Profile}");

                        _connectPromise.Resolve(Profile);
                        // Cleared after resolving so the next GetProfile call sees Connected and
                        // returns the held profile.
                        _connectPromise = null;
                        UnityEngine.Debug.LogFormat("Catch profile from server");
                        _analytics.OnProfileUpdated(Profile);
                        _analytics.OnProfileCreation("success");
                    };

                var task = _profileCreateService.CreateProfileAsync(request, GetMetadata());
                NamedLogger.Log("OnlineProfileProvider", "Waiting for CreateProfile response");
                
                task.Handle(_dispatcher, 
                     _profileCreateService,
                (response, metadata) =>
                         
                    {
                        _timeProvider.SetTime(PlayerProfileUtils.ToDateTime(response.ServerTimestamp));
                        _analytics.OnProfileCreation("response_received");
                        NamedLogger.Log("OnlineProfileProvider", "Receive CreateProfile response headers");
                        var protocolVersion = metadata.FirstOrDefault(u => u.Key == "rpc-client-ver");
                        // A missing header defaults to version 2; a header value of "3" yields 3,
                        // and a non-numeric value makes int.Parse throw.
                        var ver = protocolVersion == null ? 2 : int.Parse(protocolVersion.Value);
                        NamedLogger.Log("OnlineProfileProvider", $"Receive profile with {ver} ver");
                        _analytics.OnProfileCreation("login_success");
                        responseHandler(response, ver);
                    }, (exception, metadata) =>
                    {
                        _analytics.OnLogin("error_no_response_data");
                        NamedLogger.Error("OnlineProfileProvider", exception, "Error during waiting for CreateProfile response headers");
                        // The state stays Connect and the promise is cleared, so the next
                        // GetProfile call starts a new request.
                        _connectPromise.Reject(exception);
                        _connectPromise = null;
                    }).Done();
                NamedLogger.Log("OnlineProfileProvider", "Create default profile");
                CreateDefault();
            }
            else
            {
                _analytics.OnLogin("get_profile_start");
                var getProfileTask = _profileServiceClient.GetProfileAsync(new GetProfileRequest(), GetMetadata());
                NamedLogger.Log("OnlineProfileProvider", "Waiting for GetProfile response");
                getProfileTask.Handle(_dispatcher, _profileServiceClient, 
                    
                    (response, metadata) =>
                    {
                        _timeProvider.SetTime(PlayerProfileUtils.ToDateTime(response.ServerTimestamp));
                        NamedLogger.Log("OnlineProfileProvider", "Receive GetProfile response and header");
                        _analytics.OnLogin("profile_response");
                        // The version is read the same way as in the create path: the header
                        // value, or 2 when it is absent.
                        var protocolVersion = metadata.FirstOrDefault(u => u.Key == "rpc-client-ver");
                        int ver = protocolVersion == null ? 2 : int.Parse(protocolVersion.Value);
                        NamedLogger.Log("OnlineProfileProvider", $"Receive profile with {ver} ver");
                        NamedLogger.Log("OnlineProfileProvider", "Reading profile from response: " + response.JsonProfile);
                        UpdatePlayerProfile(response.JsonProfile, ver);
                        _currentState = States.Connected;
                        NamedLogger.Log("OnlineProfileProvider", $"Returns {Profile}");
                        // State is set to Connected before resolving, so callbacks that call
                        // GetProfile again get the held profile.
                        _connectPromise.Resolve(Profile);
                        _connectPromise = null;
                        _analytics.OnProfileUpdated(Profile);
                        _analytics.OnLogin("success");

                    }, (exception, metadata) =>
                    {
                        _analytics.OnLogin("error_no_response");
                        NamedLogger.Error("OnlineProfileProvider", exception, "Error during Waiting for GetProfile response");
                        // After a failure, any cached profile loaded below stays as Profile, while
                        // the next GetProfile retries the request.
                        _connectPromise.Reject(exception);
                        _connectPromise = null;
                    }).Done();
                // The cached copy is applied after the request is started, so Profile has data
                // while the response is pending; a successful response replaces it.
                var cashedProfile = PlayerPrefsUtils.Get<CachedProfile>(SettingsStorage);
                if (cashedProfile.Profile!=null)
                {
                    NamedLogger.Log("OnlineProfileProvider", "Loading local profile cash");
                    // Re-serialising the cached object sends it through the same JSON parsing path
                    // as server data, with its stored version.
                    UpdatePlayerProfile(JsonConvert.SerializeObject(cashedProfile.Profile), cashedProfile.Version);
                    _analytics.OnProfileUpdated(Profile);
                }
                else
                {
                    NamedLogger.Log("OnlineProfileProvider", "Create default profile");
                    CreateDefault();
                    _analytics.OnProfileUpdated(Profile);
                }
                
                
                
            }
            // Both branches return the same shared promise that the handlers settle.
            return _connectPromise;
        }

        public string AuthKey 
        {
            // Reads the key from settings storage on every access, so a key removed by
            // CleanLocalSave is seen at once.
            get
            {    var key = PlayerPrefsUtils.Get<CachedSecretKey>(SettingsStorage);
                if (!string.IsNullOrEmpty(key.Key))
                { 
                    CreateMetadata(key.Key);
                }

                return key.Key;

            }
            set
            {
                // Returning early when the value is unchanged keeps the existing metadata and
                // skips rewriting storage.
                if (AuthKey == value)
                {
                    return;
                }

                PlayerPrefsUtils.Set(SettingsStorage, new CachedSecretKey { Key = value });
                // Clearing first is required because CreateMetadata does nothing while _metadata
                // is set.
                _metadata = null;
                CreateMetadata(value);
            }
        }
        
        /// <summary>
        /// Init means no request yet, Connect means a request was started, and Connected means a
        /// profile was received.
        /// </summary>
        private enum States
        {
            Init,
            Connect,
            Connected
        }
    }
}
