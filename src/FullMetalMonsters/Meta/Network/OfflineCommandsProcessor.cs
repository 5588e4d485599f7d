/*
 * Applies profile commands on the client at once, with no server, against an execution context
 * built from the profile provider, configs and time provider.
 */
using FullMetalMonsters.Configs;
using RSG;

namespace FullMetalMonsters.Meta.Network
{
    class OfflineCommandsProcessor : Shared.ICommandsQueue
    {
        private readonly Shared.Commands.ExecutionContext _executionContext;

        public OfflineCommandsProcessor(Shared.IProfileProvider profileProvider, ConfigService configService,
            Shared.ITimeProvider timeProvider)
        {
            _executionContext = new Shared.Commands.ExecutionContext(profileProvider, configService, timeProvider);
        }

        /// <summary>
        /// Runs synchronously: it applies the command, triggers the profile update and returns an
        /// already resolved promise. An exception from either step is returned as a rejected
        /// promise instead of being thrown.
        /// </summary>
        public IPromise PushCommand<TCommand>(TCommand command) where TCommand : Shared.Commands.BaseProfileCommand
        {
            try
            {
                NamedLogger.Log("Commands processor", $"Execute {command}");
                command.Apply(_executionContext);

                NamedLogger.Log("Commands processor", "Triggering profile changed");
                _executionContext.ProfileProvider.TriggerUpdate();

                NamedLogger.Log("Commands processor", $"Finish {command}");
                return Promise.Resolved();
            }
            catch (System.Exception e)
            {
                return Promise.Rejected(e);
            }
        }
    }
}
