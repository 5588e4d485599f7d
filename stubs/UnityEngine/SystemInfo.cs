// Stand-in for the Unity engine's SystemInfo (UnityEngine): the device identity, taken from the host machine.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => "device-" + Environment.MachineName;
    }
}
