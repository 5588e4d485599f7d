// Stand-in for the profile server's storage: one profile per secret key, kept as JSON files in the game's data folder and changed by the game's own shared profile commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Shared.Commands;
using Grpc.Core;
using Newtonsoft.Json;
using UnityEngine;

namespace Servers
{
    internal class ProfileStore
    {
        private readonly Dictionary<string, StoredProfile> _profiles = new Dictionary<string, StoredProfile>();
        private readonly string _folder = Path.Combine(Application.persistentDataPath, "ProfileServer");

        public ProfileStore(ConfigService config)
        {
            Config = config;
            Directory.CreateDirectory(_folder);
        }

        public ConfigService Config { get; }

        public ITimeProvider Time { get; } = new LocalTimeProvider();

        public long Now => Time.GetNow().ToLongTime();

        public Dictionary<string, CalculatedBattleResultDto> Battles { get; } = new Dictionary<string, CalculatedBattleResultDto>();

        public StoredProfile Create()
        {
            lock (_profiles)
            {
                var stored = new StoredProfile(Guid.NewGuid().ToString("N"), Config);
                stored.UpdateProfile(Config.Get<DesignVariableConfigData>(PlayerProfileUtils.DefaultPlayerProfileId).Value,
                    Config.Get<DesignVariableConfigData>(PlayerProfileUtils.DefaultPlayerProfileVersionId).GetInt(0));
                stored.Profile.PlayerId = Guid.NewGuid().ToString();
                stored.Profile.RegDate = Now;
                _profiles.Add(stored.Secret, stored);
                Save(stored);
                return stored;
            }
        }

        /// <summary>
        /// Runs a call on the caller's profile (found by its rpc-secret-id header) and saves it; a
        /// failure goes back as the error trailers the client reads.
        /// </summary>
        public T Run<T>(ServerCallContext context, Func<StoredProfile, T> call)
        {
            return Run(context.RequestHeaders.FirstOrDefault(e => e.Key == PlayerProfileUtils.SecretKeyId)?.Value, call);
        }

        /// <summary>Runs a call on the profile of a secret key that the caller holds (a room's player).</summary>
        public T Run<T>(string secret, Func<StoredProfile, T> call)
        {
            lock (_profiles)
            {
                var stored = Find(secret);
                try
                {
                    FinishUpgrades(stored.Profile);
                    var result = call(stored);
                    Save(stored);
                    return result;
                }
                catch (Exception e) when (!(e is RpcException))
                {
                    Debug.LogWarning("[ProfileServer] refused: " + e.GetBaseException().Message);
                    throw Refuse(StatusCode.FailedPrecondition, ErrorCode.Unknown, e.GetBaseException().Message);
                }
            }
        }

        /// <summary>
        /// Answers a command call the way the client replays it: the same shared command, run on
        /// the stored profile.
        /// </summary>
        public Task<TResponse> Apply<TRequest, TResponse>(BaseProfileCommand command, TRequest request, ServerCallContext context)
        {
            return Task.FromResult(Run(context,
                stored => command.Apply<TRequest, TResponse>(request, new ExecutionContext(stored, Config, Time))));
        }

        /// <summary>
        /// The profile that a social identity (service name and user id) is linked to, or null.
        /// </summary>
        public StoredProfile Linked(IdentityInfoDto identity)
        {
            lock (_profiles)
            {
                return Links().TryGetValue(identity.Name + ":" + identity.Id, out var secret) ? Find(secret) : null;
            }
        }

        /// <summary>
        /// Links a social identity to the caller's profile; the links are kept in a file beside the
        /// profiles.
        /// </summary>
        public void Link(IdentityInfoDto identity, ServerCallContext context)
        {
            Run(context, stored =>
            {
                var links = Links();
                links[identity.Name + ":" + identity.Id] = stored.Secret;
                File.WriteAllText(LinksPath, JsonConvert.SerializeObject(links));
                return links;
            });
        }

        /// <summary>
        /// Whether a stored profile other than the asking one holds the nickname, letter case
        /// aside; every call saves its profile, so the folder's files hold them all.
        /// </summary>
        public bool NicknameHeld(string nickname, StoredProfile asking)
        {
            return Directory.GetFiles(_folder, "*.json")
                .Where(path => path != LinksPath && Path.GetFileNameWithoutExtension(path) != asking.Secret)
                .Any(path => string.Equals(JsonConvert.DeserializeObject<PlayerProfile>(File.ReadAllText(path)).Nickname, nickname, StringComparison.OrdinalIgnoreCase));
        }

        public static RpcException Refuse(StatusCode status, ErrorCode code, string message)
        {
            return new RpcException(new Status(status, message), new Metadata
            {
                { PlayerProfileUtils.ErrorCodeKeyId, BitConverter.GetBytes((int)code) },
                { PlayerProfileUtils.ErrorMsgKeyId, message }
            });
        }

        private StoredProfile Find(string secret)
        {
            if (string.IsNullOrEmpty(secret))
            {
                throw Refuse(StatusCode.Unauthenticated, ErrorCode.Restricted, "No secret key");
            }
            if (!_profiles.TryGetValue(secret, out var stored))
            {
                var path = Path.Combine(_folder, Path.GetFileName(secret) + ".json");
                if (!File.Exists(path))
                {
                    throw Refuse(StatusCode.NotFound, ErrorCode.NotFound, "No profile for this key");
                }
                stored = new StoredProfile(secret, Config);
                stored.UpdateProfile(File.ReadAllText(path));
                _profiles.Add(secret, stored);
            }
            return stored;
        }

        private string LinksPath => Path.Combine(_folder, "SocialLinks.json");

        private Dictionary<string, string> Links()
        {
            return File.Exists(LinksPath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(LinksPath))
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Every timed upgrade whose time has come moves its item to the next level, as the client's
        /// timers do.
        /// </summary>
        private void FinishUpgrades(PlayerProfile profile)
        {
            foreach (var upgrade in profile.UpgradesTimers.FindAll(u => u.untilStamp <= Now))
            {
                profile.UpgradesTimers.Remove(upgrade);
                PlayerProfileUtils.Apply(profile, Config, upgrade);
            }
        }

        private void Save(StoredProfile stored)
        {
            File.WriteAllText(Path.Combine(_folder, stored.Secret + ".json"), stored.Json);
        }
    }
}
