// Stands in for the game's Photon server application: lobbies, game creation and relay inside a game.
using System;
using System.Collections.Generic;
using System.Linq;
using Gp6;

public class Lobby
{
    public int Difficulty, Track, Mode;
    // Sorted names of a private (Game Center / Google Play) lobby; null for a public one.
    public string[] Invited;
    public int Counter = -1;
    public readonly List<Session> Members = new List<Session>();
}

public class Game
{
    public int Track;
    public List<Session> Players;
    public Session Master;
    public bool AllStarted;
}

public class Matchmaker
{
    public const int MaxPlayers = 5;
    public int LobbySeconds = 30;
    public readonly List<Lobby> Lobbies = new List<Lobby>();
    public readonly List<Game> Games = new List<Game>();
    readonly List<KeyValuePair<string, Session>> levelRequests = new List<KeyValuePair<string, Session>>();

    public bool Handle(Session s, OperationCode code, Dictionary<byte, object> p)
    {
        switch (code)
        {
            case OperationCode.FindNewGame:
                Leave(s);
                int difficulty = (int)p[0], track = (int)p[1], mode = (int)p[2];
                Join(s, OpenLobbies(difficulty, mode, l => l.Track == track).FirstOrDefault()
                        ?? Open(new Lobby { Difficulty = difficulty, Track = track, Mode = mode }));
                break;
            case OperationCode.QuickJoinGame:
                var tracks = (int[])p[0];
                var from = s.Lobby;
                if (from == null || from.Invited != null) break;
                var to = OpenLobbies(from.Difficulty, from.Mode, l => l != from && tracks.Contains(l.Track)).FirstOrDefault();
                if (to == null) break;
                LeaveLobby(s);
                Join(s, to);
                break;
            case OperationCode.ChangeReadyState:
                if (s.Lobby == null) break;
                s.Ready = (bool)p[0];
                SendStates(s.Lobby);
                if (s.Lobby.Members.Count >= 2 && s.Lobby.Members.All(m => m.Ready))
                    CreateGame(s.Lobby);
                break;
            case OperationCode.QuitLobby:
                LeaveLobby(s);
                s.Send(OperationCode.QuitLobby);
                break;
            case OperationCode.CreateNewGameCenterGame:
                Leave(s);
                var names = ((string[])p[0]).OrderBy(n => n, StringComparer.Ordinal).ToArray();
                Join(s, Lobbies.FirstOrDefault(l => l.Invited != null && l.Invited.SequenceEqual(names))
                        ?? OpenPrivate(names, (int)p[1]));
                break;
            case OperationCode.ForceGameStart:
                if (s.Lobby != null)
                    CreateGame(s.Lobby);
                break;
            case OperationCode.CheckLevel:
                var id = (string)p[0];
                var invitedTo = Lobbies.FirstOrDefault(l => l.Invited != null && l.Invited.Contains(id));
                if (invitedTo != null)
                    s.Send(OperationCode.CheckLevel, invitedTo.Track);
                else
                    levelRequests.Add(new KeyValuePair<string, Session>(id, s));
                break;
            case OperationCode.Start:
                if (s.Game == null) break;
                s.Started = true;
                CheckAllStarted(s.Game);
                break;
            case OperationCode.ExitGame:
                LeaveGame(s);
                break;
            case OperationCode.InstantiateObject:
            case OperationCode.SynchObject:
                // The owner of the object is the sender.
                Relay(s, code, s.PlayerId, p[0], p[1]);
                break;
            case OperationCode.RPC:
                Relay(s, code, p[0], p[1], p[2], p[3]);
                break;
            case OperationCode.DestroyObject:
                Relay(s, code, p[0], p[1]);
                break;
            default:
                return false;
        }
        return true;
    }

    public void Tick()
    {
        foreach (var lobby in Lobbies.Where(l => l.Counter > 0).ToList())
        {
            lobby.Counter--;
            SendAll(lobby.Members, OperationCode.CounterChanged, lobby.Counter);
            if (lobby.Counter == 0)
                CreateGame(lobby);
        }
    }

    public void Drop(Session s)
    {
        Leave(s);
        levelRequests.RemoveAll(r => r.Value == s);
    }

    // Open public lobbies of one kind, the fullest first.
    IEnumerable<Lobby> OpenLobbies(int difficulty, int mode, Func<Lobby, bool> filter)
    {
        return Lobbies.Where(l => l.Invited == null && l.Difficulty == difficulty && l.Mode == mode
            && l.Members.Count < MaxPlayers && filter(l)).OrderByDescending(l => l.Members.Count);
    }

    Lobby Open(Lobby lobby)
    {
        Lobbies.Add(lobby);
        return lobby;
    }

    Lobby OpenPrivate(string[] names, int track)
    {
        var lobby = Open(new Lobby { Invited = names, Track = track });
        foreach (var request in levelRequests.Where(r => names.Contains(r.Key)).ToList())
        {
            request.Value.Send(OperationCode.CheckLevel, track);
            levelRequests.Remove(request);
        }
        return lobby;
    }

    void Join(Session s, Lobby lobby)
    {
        s.Lobby = lobby;
        s.Ready = false;
        lobby.Members.Add(s);
        s.Send(OperationCode.TrackIndexChanged, lobby.Track);
        LobbyChanged(lobby);
        if (lobby.Members.Count >= (lobby.Invited != null ? lobby.Invited.Length : MaxPlayers))
            CreateGame(lobby);
    }

    void Leave(Session s)
    {
        LeaveLobby(s);
        LeaveGame(s);
    }

    void LeaveLobby(Session s)
    {
        var lobby = s.Lobby;
        if (lobby == null) return;
        s.Lobby = null;
        s.Ready = false;
        lobby.Members.Remove(s);
        if (lobby.Members.Count == 0)
            Lobbies.Remove(lobby);
        LobbyChanged(lobby);
    }

    void LobbyChanged(Lobby lobby)
    {
        var names = lobby.Members.Select(m => m.LobbyName).ToArray();
        SendAll(lobby.Members, OperationCode.UserJoined, (object)names);
        SendStates(lobby);
        if (lobby.Invited != null) return;

        // The countdown runs while at least two players wait.
        if (lobby.Members.Count < 2)
        {
            lobby.Counter = -1;
        }
        else if (lobby.Counter < 0)
        {
            lobby.Counter = Math.Max(1, LobbySeconds);
            SendAll(lobby.Members, OperationCode.CounterChanged, lobby.Counter);
        }
        UpdateAlternatives(lobby.Difficulty, lobby.Mode);
    }

    void SendStates(Lobby lobby)
    {
        SendAll(lobby.Members, OperationCode.UserStatesChanged,
            lobby.Members.Select(m => m.LobbyName).ToArray(), lobby.Members.Select(m => m.Ready).ToArray());
    }

    // Tells each waiting player which tracks the other open lobbies of its kind race on.
    void UpdateAlternatives(int difficulty, int mode)
    {
        var group = OpenLobbies(difficulty, mode, l => true).ToList();
        foreach (var lobby in group)
        {
            var tracks = group.Where(l => l != lobby).Select(l => l.Track).Distinct().ToArray();
            SendAll(lobby.Members, OperationCode.AlternativeRaceAvailable, tracks.Length > 0, tracks);
        }
    }

    void CreateGame(Lobby lobby)
    {
        Lobbies.Remove(lobby);
        var game = new Game { Track = lobby.Track, Players = lobby.Members.ToList() };
        game.Master = game.Players[0];
        Games.Add(game);
        for (int i = 0; i < game.Players.Count; i++)
        {
            var player = game.Players[i];
            player.Lobby = null;
            player.Game = game;
            player.PlayerId = i;
            player.Started = false;
            player.Send(OperationCode.GameCreated, i, i == 0, game.Players.Count, game.Track);
        }
        if (lobby.Invited == null)
            UpdateAlternatives(lobby.Difficulty, lobby.Mode);
    }

    void LeaveGame(Session s)
    {
        var game = s.Game;
        if (game == null) return;
        s.Game = null;
        game.Players.Remove(s);
        if (game.Players.Count == 0)
        {
            Games.Remove(game);
            return;
        }
        SendAll(game.Players, OperationCode.ExitGame, s.PlayerId);
        if (game.Master == s)
        {
            game.Master = game.Players[0];
            game.Master.Send(OperationCode.MakeMaster);
        }
        CheckAllStarted(game);
    }

    void CheckAllStarted(Game game)
    {
        if (game.AllStarted || !game.Players.All(pl => pl.Started)) return;
        game.AllStarted = true;
        SendAll(game.Players, OperationCode.Start);
    }

    void Relay(Session s, OperationCode code, params object[] values)
    {
        if (s.Game == null) return;
        SendAll(s.Game.Players.Where(pl => pl != s), code, values);
    }

    static void SendAll(IEnumerable<Session> sessions, OperationCode code, params object[] values)
    {
        foreach (var session in sessions.ToList())
            session.Send(code, values);
    }
}
