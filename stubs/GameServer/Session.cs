// Stands in for the game's Photon server application: the state kept for one connected client.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Gp6;

public class Session
{
    public readonly ServerPeer Peer;
    public Account Account;
    public Lobby Lobby;
    public Game Game;
    public int PlayerId;
    public bool Ready;
    public bool Started;

    public Session(ServerPeer peer)
    {
        Peer = peer;
    }

    // Empty when not logged in: ghosts and results are filed under it.
    public string UserName
    {
        get { return Account != null ? Account.Name : string.Empty; }
    }

    public string LobbyName
    {
        get { return UserName.Length > 0 ? UserName : "Player " + Peer.Id; }
    }

    // Events carry their values keyed 0, 1, 2... as the clients read them.
    public void Send(OperationCode code, params object[] values)
    {
        var parameters = new Dictionary<byte, object>();
        for (int i = 0; i < values.Length; i++)
            parameters.Add((byte)i, values[i]);
        if (Peer.Connected)
            Peer.SendEvent((byte)code, parameters);
    }
}
