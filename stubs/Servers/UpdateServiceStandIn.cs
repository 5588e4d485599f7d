// Stand-in for the profile server's UpdateService: the version check and the config files, from the data the program ships.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Protocol;
using Grpc.Core;
using UnityEngine;

namespace Servers
{
    internal class UpdateServiceStandIn : FullMetalMonsters.Meta.Protocol.UpdateService.UpdateServiceBase
    {
        private static readonly Dictionary<string, string> Files = new Dictionary<string, string>
        {
            { "LOCALIZATION", "Localization/localizationSource" },
            { "CONFIG", ConfigService.ConfigXmlPath },
            { "QUALITY", "Configs/Quality" },
            { "MAPSCONFIG", "Configs/MapsConfig" }
        };

        public override Task<CheckVersionResponseDto> CheckVersion(CheckVersionRequestDto request, ServerCallContext context)
        {
            return Task.FromResult(new CheckVersionResponseDto
            {
                Result = request.Version == Application.version
                    ? CheckVersionResponseDto.Types.CheckResult.Ok
                    : CheckVersionResponseDto.Types.CheckResult.Invalid
            });
        }

        /// <summary>
        /// An empty answer tells the client that its copy, named by its hash, is the current one.
        /// </summary>
        public override Task<ConfigResponse> GetConfig(ConfigRequest request, ServerCallContext context)
        {
            var asset = Files.TryGetValue(request.Name, out var path) ? Resources.Load<TextAsset>(path) : null;
            if (asset == null)
            {
                throw ProfileStore.Refuse(StatusCode.NotFound, ErrorCode.NotFound, "No config " + request.Name);
            }
            var hash = Convert.ToHexString(MD5.HashData(asset.bytes));
            return Task.FromResult(hash == request.ConfigHash
                ? new ConfigResponse()
                : new ConfigResponse { ConfigSource = asset.text, ConfigHash = hash });
        }
    }
}
