// Stand-in for the Photon client's PhotonPeer (ExitGames.Client.Photon): connects in-process to a server registered in InProcessServers.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();

        readonly IPhotonPeerListener listener;
        readonly object sync = new object();
        readonly Queue<KeyValuePair<byte, Dictionary<byte, object>>> operations = new Queue<KeyValuePair<byte, Dictionary<byte, object>>>();
        readonly Queue<Action> deliveries = new Queue<Action>();
        IInProcessServer server;
        ServerPeer serverPeer;

        /// <summary>
        /// The protocol argument is ignored here, while Photon's PhotonPeer uses it to pick the
        /// transport.
        /// </summary>
        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocol)
        {
            this.listener = listener;
        }

        public byte ChannelCount { get; set; }
        public DebugLevel DebugOut { get; set; }
        public int DisconnectTimeout { get; set; }

        /// <summary>
        /// This counts milliseconds since this process's clock started, not the server time that
        /// Photon's peer reports.
        /// </summary>
        public int ServerTimeInMilliSeconds
        {
            get { return (int)clock.ElapsedMilliseconds; }
        }

        public bool Connect(string address, string appName)
        {
            lock (sync)
            {
                if (serverPeer != null) return false;
                var found = InProcessServers.Find(address, appName);
                if (found == null)
                {
                    if (DebugOut >= DebugLevel.ERROR)
                        Deliver(() => listener.DebugReturn(DebugLevel.ERROR, "No server application " + appName + " at " + address));
                    Deliver(() => listener.OnStatusChanged(StatusCode.ExceptionOnConnect));
                    Deliver(() => listener.OnStatusChanged(StatusCode.Disconnect));
                    return false;
                }
                server = found;
                serverPeer = new ServerPeer(this);
                Deliver(() => listener.OnStatusChanged(StatusCode.Connect));
            }
            lock (server) server.OnConnect(serverPeer);
            return true;
        }

        /// <summary>
        /// No key exchange takes place. Success only means a connection exists, and the status,
        /// like every other, reaches the listener on the next Service call.
        /// </summary>
        public bool EstablishEncryption()
        {
            lock (sync)
            {
                var ok = serverPeer != null;
                Deliver(() => listener.OnStatusChanged(ok ? StatusCode.EncryptionEstablished : StatusCode.EncryptionFailedToEstablish));
                return ok;
            }
        }

        public bool OpCustom(byte code, Dictionary<byte, object> parameters, bool reliable)
        {
            lock (sync)
            {
                if (serverPeer == null) return false;
                operations.Enqueue(new KeyValuePair<byte, Dictionary<byte, object>>(code, new Dictionary<byte, object>(parameters)));
                return true;
            }
        }

        /// <summary>
        /// The reliable, channel and encrypt arguments make no difference here. Every accepted
        /// operation is queued alike and handed to the server on the next Service call.
        /// </summary>
        public bool OpCustom(byte code, Dictionary<byte, object> parameters, bool reliable, byte channel, bool encrypt)
        {
            return OpCustom(code, parameters, reliable);
        }

        public void Disconnect()
        {
            IInProcessServer was;
            ServerPeer peer;
            lock (sync)
            {
                if (serverPeer == null) return;
                was = server;
                peer = serverPeer;
                peer.Connected = false;
                Drop(StatusCode.Disconnect);
            }
            lock (was) was.OnDisconnect(peer);
        }

        public void Service()
        {
            IInProcessServer target;
            ServerPeer peer;
            KeyValuePair<byte, Dictionary<byte, object>>[] ops;
            lock (sync)
            {
                target = server;
                peer = serverPeer;
                ops = operations.ToArray();
                operations.Clear();
            }
            foreach (var op in ops)
                lock (target)
                    if (peer.Connected) target.OnOperation(peer, op.Key, op.Value);

            Action[] due;
            lock (sync)
            {
                due = deliveries.ToArray();
                deliveries.Clear();
            }
            foreach (var d in due) d();
        }

        internal void ReceiveEvent(ServerPeer from, EventData data)
        {
            lock (sync)
                if (from == serverPeer) Deliver(() => listener.OnEvent(data));
        }

        internal void DroppedByServer(ServerPeer from)
        {
            lock (sync)
                if (from == serverPeer) Drop(StatusCode.DisconnectByServer);
        }

        void Drop(StatusCode status)
        {
            server = null;
            serverPeer = null;
            operations.Clear();
            Deliver(() => listener.OnStatusChanged(status));
        }

        void Deliver(Action delivery)
        {
            deliveries.Enqueue(delivery);
        }
    }
}
