// Host side of the Photon client stand-in: server applications reached in-process instead of over the network.
using System.Collections.Generic;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public interface IInProcessServer
    {
        void OnConnect(ServerPeer peer);
        void OnOperation(ServerPeer peer, byte code, Dictionary<byte, object> parameters);
        void OnDisconnect(ServerPeer peer);
    }

    public static class InProcessServers
    {
        static readonly Dictionary<string, IInProcessServer> servers = new Dictionary<string, IInProcessServer>();

        static string Key(string address, string applicationName) { return address + "/" + applicationName; }

        public static void Register(string address, string applicationName, IInProcessServer server)
        {
            lock (servers) servers[Key(address, applicationName)] = server;
        }

        public static void Unregister(string address, string applicationName)
        {
            lock (servers) servers.Remove(Key(address, applicationName));
        }

        internal static IInProcessServer Find(string address, string applicationName)
        {
            lock (servers) return servers.TryGetValue(Key(address, applicationName), out var server) ? server : null;
        }
    }

    public class ServerPeer
    {
        static int lastId;
        readonly PhotonPeer client;

        internal ServerPeer(PhotonPeer client)
        {
            this.client = client;
            Id = Interlocked.Increment(ref lastId);
            Connected = true;
        }

        public int Id { get; private set; }
        public object State;
        public bool Connected { get; internal set; }

        public void SendEvent(byte code, Dictionary<byte, object> parameters)
        {
            if (Connected) client.ReceiveEvent(this, new EventData { Code = code, Parameters = new Dictionary<byte, object>(parameters) });
        }

        // Ends the connection from the server side; OnDisconnect is not called back for it.
        public void Disconnect()
        {
            if (!Connected) return;
            Connected = false;
            client.DroppedByServer(this);
        }
    }
}
