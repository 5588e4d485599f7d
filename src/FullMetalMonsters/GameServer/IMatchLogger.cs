/*
 * Server match logger with formatted info and error messages, exception logging and an explicit
 * Flush.
 */
using System;

namespace FullMetalMonsters.GameServer
{
    public interface IMatchLogger
    {
        void InfoFormat(string format, params object[] args);
        void ErrorFormat(string format, params object[] args);
        void Exception(Exception ex);
        void Flush();
    }
}
