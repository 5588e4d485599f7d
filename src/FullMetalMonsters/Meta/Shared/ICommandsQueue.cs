/*
 * Takes a command of any BaseProfileCommand subtype through PushCommand and returns a promise that
 * callers can chain on.
 */
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;
using Grpc.Core;
using RSG;
using UnityEngine;
using static FullMetalMonsters.Meta.Shared.Commands.ExecutionContext;
namespace FullMetalMonsters.Meta.Shared
{
    public interface ICommandsQueue
    {
        IPromise PushCommand<TCommand>(TCommand command) where TCommand : BaseProfileCommand;
    }
}
