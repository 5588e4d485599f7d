/*
 * Stores a set of serialized settings as a Unity ScriptableObject asset: a key string, five on/off
 * flags and a session timeout in seconds that defaults to 10.
 */
using UnityEngine;

namespace FullMetalMonsters.Configs
{
    public class AppmetricaConfig : ScriptableObject
    {
        [SerializeField] public string ApiKey;
        [SerializeField] public bool HandleFirstActivationAsUpdate;
        [SerializeField] public bool ExceptionsReporting = true;
        [SerializeField] public uint SessionTimeoutSec = 10;
        [SerializeField] public bool LocationTracking = true;
        [SerializeField] public bool Logs = true;
        [SerializeField] public bool StatisticsSending = true;
    }
}
