using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Gp6;

// Another player's client on its own Photon peer, speaking the server's protocol (OperationCode, parameters keyed
// 0, 1, 2...) as PhotonMultiplayerGame does. The engine world is the test's game's, so the rival keeps what it
// receives rather than building a scene of its own. GameTest.RunUntil services every open rival.
public sealed class Rival : IPhotonPeerListener, IDisposable
{
    public static readonly List<Rival> All = new List<Rival>();
    readonly PhotonPeer peer;
    public readonly List<EventData> Events = new List<EventData>();

    public Rival(AServer like, string account = null)
    {
        peer = new PhotonPeer(this, ConnectionProtocol.Udp);
        peer.Connect(((PhotonServer)like).ServerAdress, ((PhotonServer)like).ApplicationName);
        All.Add(this);
        if (account == null) return;
        Send(OperationCode.Register, account, "pw");
        Send(OperationCode.Login, account, "pw");
    }

    public void Send(OperationCode code, params object[] values)
    {
        var parameters = new Dictionary<byte, object>();
        for (int i = 0; i < values.Length; i++) parameters.Add((byte)i, values[i]);
        peer.OpCustom((byte)code, parameters, true);
    }

    public void Service() { peer.Service(); }

    public IEnumerable<object[]> Got(OperationCode code)
    {
        lock (Events) return Events.Where(e => e.Code == (byte)code).Select(e => e.Parameters.OrderBy(p => p.Key).Select(p => p.Value).ToArray()).ToList();
    }

    public void OnEvent(EventData e) { lock (Events) Events.Add(e); }
    public void DebugReturn(DebugLevel level, string message) { }
    public void OnOperationResponse(OperationResponse response) { }
    public void OnStatusChanged(StatusCode status) { }
    public void Dispose()
    {
        All.Remove(this);
        peer.Disconnect();
    }
}
