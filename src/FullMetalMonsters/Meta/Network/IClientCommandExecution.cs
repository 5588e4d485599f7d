/*
 * Starts a profile command and returns a promise for it.
 */
using FullMetalMonsters.Meta.Shared.Commands;
using RSG;

namespace FullMetalMonsters.Meta.Network
{
    public interface IClientCommandExecution
    {
        IPromise Start(BaseProfileCommand command);
    }
}
