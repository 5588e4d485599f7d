// Stand-in for the Photon servers that a LoadBalancingClient reaches (not a Photon API): a room host listening at an address in this process; stubs/Servers runs the game's rooms behind it.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.LoadBalancing
{
    public abstract class RoomHost
    {
        /// <summary>The join answer when no room of that name is open.</summary>
        public const short GameDoesNotExist = 32758;

        private static readonly Dictionary<string, RoomHost> Hosts = new Dictionary<string, RoomHost>();

        /// <summary>Listens at the address; a null host stops listening there.</summary>
        public static void Listen(string address, RoomHost host)
        {
            lock (Hosts)
            {
                if (host == null)
                {
                    Hosts.Remove(address);
                }
                else
                {
                    Hosts[address] = host;
                }
            }
        }

        internal static RoomHost At(string address)
        {
            lock (Hosts)
            {
                Hosts.TryGetValue(address ?? string.Empty, out var host);
                return host;
            }
        }

        /// <summary>
        /// Joins the client (as the user it connected as) to the room, or rejoins it as the actor
        /// it was: 0 with its actor number, or an error code such as GameDoesNotExist.
        /// </summary>
        public abstract short Join(LoadBalancingClient client, string roomId, string secret, out int actorNumber);

        /// <summary>An event that the actor raises in its room.</summary>
        public abstract void Raise(string roomId, int actorNumber, byte code, object content);

        /// <summary>The actor's connection to the room is gone (it left or disconnected).</summary>
        public abstract void Left(string roomId, int actorNumber);

        /// <summary>Hands the client an event of its room; the client raises it in its next Service.</summary>
        public static void Send(LoadBalancingClient client, EventData data)
        {
            client.Receive(data);
        }

        /// <summary>The client's connection drops from the server's side, for the cause given.</summary>
        public static void Drop(LoadBalancingClient client, DisconnectCause cause)
        {
            client.Dropped(cause);
        }
    }
}
