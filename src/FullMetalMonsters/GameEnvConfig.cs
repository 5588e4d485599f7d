namespace FullMetalMonsters
{
    using System.Collections.Generic;
    using Log;
    using Newtonsoft.Json;
    using UnityEngine;

    /// <summary>
    /// Endpoints and credential assets filled in the inspector. Only MMPort has a default, 50053.
    /// </summary>
    public class GameEnvConfig : MonoBehaviour
    {
        public TextAsset RootCert;             // public key
        public TextAsset PrivateCert;          // signes client public key
        public TextAsset PrivateKey;           // client private key
        public Configs.AppmetricaConfig AppmetricaConfig;
        public string PhotonServerAddress;     // Photon server address
        public string ProfileServerAddress;    // profile server
        public int ProfileServerPort;
        public string MMServerAddress;         // matchmaking server address
        public int MMPort = 50053;          // matchmaking server port
        public string PhotonAppId;             // Photon app ID
        public string PhotonGameVersion;       // photon app version
        /// <summary>
        /// Entries keep the order they were given in the inspector.
        /// </summary>
        public List<string> FailoverServers;   // failover servers list
    }
}
