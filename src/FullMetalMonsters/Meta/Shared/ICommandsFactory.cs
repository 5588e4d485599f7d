/*
 * Creates a profile command of any BaseProfileCommand subtype, selected by the generic type
 * argument.
 */
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;

namespace FullMetalMonsters.Meta.Shared
{
    public interface ICommandsFactory
    {
        T Create<T>() where T : BaseProfileCommand;
    }
}
