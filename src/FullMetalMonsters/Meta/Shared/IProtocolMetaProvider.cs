/*
 * Supplies the gRPC Metadata to attach to calls.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using Grpc.Core;
using Newtonsoft.Json;
using UnityEngine.Analytics;

namespace FullMetalMonsters.Meta.Shared
{
    public interface IProtocolMetaProvider
    {
        Metadata GetMetadata();
    }
}
