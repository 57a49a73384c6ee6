// Stands in for the game's Photon server application: the in-process server the clients connect to.
using System;
using System.Collections.Generic;
using System.Threading;
using ExitGames.Client.Photon;
using Gp6;

public class GameServerApp : IInProcessServer
{
    public readonly Accounts Accounts = new Accounts();
    public readonly Matchmaker Matchmaker = new Matchmaker();
    public readonly GhostStore Ghosts = new GhostStore();
    public readonly RankingStore Rankings = new RankingStore();

    readonly List<Session> sessions = new List<Session>();
    string address, applicationName;
    Timer timer;

    public static GameServerApp Start(string address, string applicationName)
    {
        var app = new GameServerApp { address = address, applicationName = applicationName };
        // The lobby countdown runs in real seconds, as the server's did.
        app.timer = new Timer(_ => { lock (app) app.Matchmaker.Tick(); }, null, 1000, 1000);
        InProcessServers.Register(address, applicationName, app);
        return app;
    }

    public void Stop()
    {
        InProcessServers.Unregister(address, applicationName);
        timer.Dispose();
        lock (this)
        {
            // A peer dropped by the server gets no OnDisconnect, so the sessions are closed here.
            foreach (var session in sessions)
            {
                Matchmaker.Drop(session);
                session.Peer.Disconnect();
            }
            sessions.Clear();
        }
    }

    public void OnConnect(ServerPeer peer)
    {
        lock (this)
        {
            var session = new Session(peer);
            peer.State = session;
            sessions.Add(session);
        }
    }

    public void OnOperation(ServerPeer peer, byte code, Dictionary<byte, object> parameters)
    {
        lock (this)
        {
            var session = (Session)peer.State;
            var op = (OperationCode)code;
            if (!Accounts.Handle(session, op, parameters) && !Matchmaker.Handle(session, op, parameters)
                && !Ghosts.Handle(session, op, parameters) && !Rankings.Handle(session, op, parameters))
                Console.WriteLine("GameServer: unknown operation " + code);
        }
    }

    public void OnDisconnect(ServerPeer peer)
    {
        lock (this)
        {
            var session = peer.State as Session;
            if (session == null || !sessions.Remove(session)) return;
            Matchmaker.Drop(session);
        }
    }
}
