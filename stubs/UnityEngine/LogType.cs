// Stand-in for the Unity engine's LogType (UnityEngine): the kind of a log message.
namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }
}
