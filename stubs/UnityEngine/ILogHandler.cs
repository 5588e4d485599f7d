// Stand-in for the Unity engine's ILogHandler (UnityEngine): the interface of a log sink.
using System;

namespace UnityEngine
{
    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);

        void LogException(Exception exception, Object context);
    }
}
