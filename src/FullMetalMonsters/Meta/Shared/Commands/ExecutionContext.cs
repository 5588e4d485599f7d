/*
 * Bundles the config, time source and profile provider a command runs with. Profile reads the
 * provider on each access, so commands see whichever profile it holds at that moment.
 */
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    public class ExecutionContext
    {
        public readonly ConfigService Config;
        public readonly ITimeProvider Time;
        public readonly IProfileProvider ProfileProvider;
        public PlayerProfile Profile {get { return ProfileProvider.Profile; } }
        public ExecutionContext(IProfileProvider profile, ConfigService config, ITimeProvider time)
        {
            ProfileProvider = profile;
            Config = config;
            Time = time;
        }
    }

}
