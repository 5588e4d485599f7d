/*
 * Abstract base for commands that change a player profile through Apply; ToString gives the
 * concrete type name followed by the command's JSON.
 */
using Newtonsoft.Json;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    /// <summary>
    /// Command to transform player's profile.
    /// </summary>
    public abstract class BaseProfileCommand
    {
        public abstract void Apply(ExecutionContext context);

        public override string ToString()
        {
            return GetType().Name+" "+JsonConvert.SerializeObject(this);
        }
    }
}
