/*
 * Links the local player profile to a social identity through a gRPC SocialService client. Connect
 * first asks the server which profile is attached to the service's identity. If none is attached,
 * it calls Attach. If a different player id is attached, a conflict popup either loads the cloud
 * profile or signs the service out. A matching id just marks the connection. Each server call is
 * converted to an RSG promise through Handle, given the Dispatcher, and settled from its success
 * or error callback.
 */
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using Grpc.Core;
using Newtonsoft.Json;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Social
{
    using FullMetalMonsters.Popups;
    using FullMetalMonsters.Configs;

    internal class SocialProfileConnection : ISocialConnection
    {
        private readonly SocialService.SocialServiceClient _socialServiceClient;
        private readonly IAuthProfileProvider _profileProvider;
        private readonly IProtocolMetaProvider _protocolMetaProvider;
        private readonly Dispatcher _dispatcher;
        private readonly IGeneralPopupService _popupService;

        public SocialProfileConnection(SocialService.SocialServiceClient socialServiceClient,
                                        IAuthProfileProvider profileProvider,
                                        IProtocolMetaProvider protocolMetaProvider,
                                        Dispatcher dispatcher,
                                        IGeneralPopupService popupService)
        {
            _socialServiceClient = socialServiceClient;
            _profileProvider = profileProvider;
            _protocolMetaProvider = protocolMetaProvider;
            _dispatcher = dispatcher;
            _popupService = popupService;
        }

        private void Log(string msg)
        {
            NamedLogger.Log("SocialProfileConnection", msg);
        }

        /// <summary>
        /// Set to true only after a successful attach, a cloud load or a matching-profile check,
        /// and cleared only by SignOut.
        /// </summary>
        public bool IsConnected { get; private set; }
        public string Username { get; private set; }

        public IPromise Connect(ISocialService socialService)
        {
            Log("CONNECT started");

            return InfoSocialConnection(socialService)
            .Then(cloudProfile =>
            {
                // Null means the server returned no Info result for this identity, so the current
                // profile is attached to it.
                if (cloudProfile == null)
                {
                    Log(string.Format("There is no attachment for {0}, Attaching profile to Social {1}", socialService.SocialId, socialService.Uid));
                    return Attach(socialService);
                }

                var localProfile = _profileProvider.Profile;
                // Profiles are compared by PlayerId only. On a mismatch, choosing the cloud
                // profile replaces local credentials, while declining signs the service out
                // without connecting.
                if (localProfile.PlayerId != cloudProfile.PlayerId)
                {
                    Log("Local and remote profiles different, show conflict");
                    return _popupService.ShowLoadCloudProfile(localProfile, cloudProfile)
                        .Then(isLoadCloud => isLoadCloud ?  LoadCloud(socialService) : socialService.SignOut());
                }

                IsConnected = true;
                Username = socialService.Username;
                Log("Local and remote profiles are same, finishing connection flow");
                return Promise.Resolved();
            });
        }

        public IPromise SignOut(ISocialService socialService)
        {
            // State is cleared only when the service's current username matches the connected one.
            // The service itself is signed out in every case.
            if (IsConnected && Username == socialService.Username)
            {
                IsConnected = false;
                Username = null;
            }
            return socialService.SignOut();
        }

        private IPromise Attach(ISocialService socialService)
        {
            Log("ATTACH started");
            var res = new Promise();
            // The request carries the service's Uid and SocialId name, and the metadata comes from
            // the protocol provider.
            _socialServiceClient.AttachIdentityAsync(CreateRequest(socialService), _protocolMetaProvider.GetMetadata())
            .Handle(_dispatcher, _socialServiceClient,
                (AttachResponseDto response, Metadata meta) =>
                {
                    Log("Profile attached");
                    IsConnected = true;
                    Username = socialService.Username;
                    // res settles from the gRPC callbacks, so callers wait for the server's reply
                    // before continuing.
                    res.Resolve();
                },
                (ex, meta) => {  res.Reject(ex); }
                )
            .Done();
            return res;
        }

        private IPromise LoadCloud(ISocialService socialService)
        {
            Log("LOAD started");
            var res = new Promise();
            _socialServiceClient.LoadCredentialsAsync(CreateRequest(socialService), _protocolMetaProvider.GetMetadata())
                .Handle<CredentialsInfoDto>(_dispatcher, _socialServiceClient,
                (response, meta) =>
                {
                    Log("LOAD credentials received");
                    IsConnected = true;
                    Username = socialService.Username;
                    // The secret is stored as AuthKey before GetProfile(true, true) runs, so the
                    // reload happens with the new key already in place.
                    _profileProvider.AuthKey = response.Secret;
                    // res settles with the profile reload: resolved when it is done, rejected when
                    // it fails.
                    _profileProvider.GetProfile(true, true).Then(_ =>
                    {
                        res.Resolve();
                    }, ex => { res.Reject(ex); });
                },

                    (ex, meta) => {  res.Reject(ex); }
                )
                .Done();
            return res;
        }

        private IPromise<PlayerProfile> InfoSocialConnection(ISocialService socialService)
        {
            Log("INFO started");
            var res = new Promise<PlayerProfile>();
            _socialServiceClient.IdentityInfoAsync(CreateRequest(socialService), _protocolMetaProvider.GetMetadata())
                .Handle<IdentityInfoResponseDto>(_dispatcher, _socialServiceClient,
                (response, metadata) =>
                {
                    Log("INFO response " + response.ResultCase);
                    // Only the Info case carries a profile. Any other result case resolves null,
                    // which Connect treats as no attachment.
                    if (response.ResultCase == IdentityInfoResponseDto.ResultOneofCase.Info)
                    {
                        Log("INFO cloud profile " + response.Info.JsonProfile);
                        // The profile JSON is deserialized with Json.NET into a PlayerProfile.
                        res.Resolve(JsonConvert.DeserializeObject<PlayerProfile>(response.Info.JsonProfile));
                    }
                    else
                    {
                        res.Resolve(null);
                    }
                },
                    (ex, metadata) => {  res.Reject(ex); }
                )
                .Done();

            return res;
        }

        private static IdentityInfoDto CreateRequest(ISocialService socialService)
        {
            // Name is the enum name of SocialId; both Google services report GP.
            return new IdentityInfoDto() {Id = socialService.Uid, Name = socialService.SocialId.ToString()};
        }
    }
}
