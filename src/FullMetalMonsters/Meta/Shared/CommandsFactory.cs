using FullMetalMonsters.Meta.Shared.Commands;
using Zenject;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// Commands come from the container, where every command type is bound as transient.
    /// </summary>
    public class CommandsFactory : ICommandsFactory
    {
        private readonly DiContainer _container;

        public CommandsFactory(DiContainer container)
        {
            _container = container;
        }

        public T Create<T>() where T : BaseProfileCommand
        {
            return _container.Resolve<T>();
        }
    }
}
