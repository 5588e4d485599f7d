using System;
using FullMetalMonsters.Meta.Shared.Commands;

namespace FullMetalMonsters.Meta.Network
{
    /// <summary>
    /// A profile command refused, with the server's (or the command's own) error code.
    /// </summary>
    public class CommandProcessException : Exception
    {
        public CommandProcessException(BaseProfileCommand command, int errorCode, string message)
            : base($"{command} failed with error {errorCode}: {message}")
        {
        }
    }
}
