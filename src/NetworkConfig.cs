/*
 * Holds inspector-set server addresses, a port and identifier strings for networking.
 */
using UnityEngine;

public class NetworkConfig : MonoBehaviour
{
    public string MasterServerAddress;
    public string MMServerAddress;
    public int MMPort = 50053;

    public string AddId;
    public string GameVersion;
}
