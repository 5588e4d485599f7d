// Stand-in for Photon's EventData (ExitGames.Client.Photon): an event's code and parameters, working.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code;

        public Dictionary<byte, object> Parameters;

        public object this[byte key]
        {
            get
            {
                object value;
                Parameters.TryGetValue(key, out value);
                return value;
            }
        }
    }
}
