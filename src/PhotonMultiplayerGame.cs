/*
 * Turns calls into Photon operations on the parent PhotonServer, and turns incoming Photon events
 * back into C# events or calls on the current race rules. Outgoing values are keyed 0, 1, 2… in
 * argument order, and nothing is sent while the parent is not connected. A GameCreated event
 * resets the per-game state (player id, master flag, object list, id counter) and sets isInGame.
 * While isInGame is false, object events and race callbacks are ignored. Incoming
 * InstantiateObject events register objects in MultiplayerObjects, where later RPC, SynchObject
 * and DestroyObject events look them up by owner and object id.
 */
using System;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System.Linq;
using Gp6;

/// <summary>
/// Lobby and online game through the Photon server. Objects are addressed by owner (the player id
/// the server gave) and object id; instantiation, remote calls and synchronisation are relayed by
/// the server to the other players of the game.
/// </summary>
public class PhotonMultiplayerGame: IMultiplayerGame
{
    /// <summary>
    /// Counter behind GetNewObjectId; reset to 0 on GameCreated, so ids restart each game and are
    /// unique only together with the owner id.
    /// </summary>
    private int lastObjectId;
    /// <summary>
    /// True from the GameCreated event until ExitGame or a disconnect clears it.
    /// </summary>
    private bool isInGame;

    public PhotonMultiplayerGame(PhotonServer parent)
    {
        this.Parent = parent;
        MultiplayerObjects = new List<AMultiplayerObject>();
        parent.EventRecived += HandleEventRecived;
        parent.Disconnected += HandleDisconnected;
    }

    public event EventHandler GameCreated;

    public event EventHandler<UserJoinedArgs> UserJoined;

    public event EventHandler<UserStateChangedArgs> UserStatesChanged;

    public event EventHandler UserQuit;

    public event EventHandler QuitFromLobby;

    public event Action<int> GameCenterGameLevelChecked;

    public event EventHandler<AlternativeRaceEventArgs> AlternativeRaceAvailable;

    public event EventHandler<GameCounterEventArgs> CounterChanged;

    public event Action<int> TrackIndexChanged;

    public List<AMultiplayerObject> MultiplayerObjects { get; set; }

    public int PlayerId { get; set; }

    public bool IsMaster { get; set; }

    public int NumberOfPlayers { get; set; }

    public int NumberOfAI { get; set; }

    public AServer Parent { get; set; }

    public void FindNewGame(int difficultyLevel, int trackIndex, int gameMode)
    {
        // Sent as keys 0, 1 and 2 in this order (see Send).
        Send(OperationCode.FindNewGame, difficultyLevel, trackIndex, gameMode);
    }

    /// <summary>
    /// Tells the server this player has loaded the race; when every player has, the server answers
    /// with Start and the race's AllPlayersReady runs.
    /// </summary>
    public void Start()
    {
        Send(OperationCode.Start);
    }

    public void RPC(int ownerId, int objectId, string functionName, params object[] parameters)
    {
        // The parameters array travels as a single value under key 3, matching the (object[])p[3]
        // read in the incoming RPC case.
        Send(OperationCode.RPC, ownerId, objectId, functionName, parameters);
    }

    public void InstantiateObject(int objectId, string component)
    {
        // Only two values are sent, but the incoming InstantiateObject case reads three: owner at
        // key 0, id at key 1 and component name at key 2.
        Send(OperationCode.InstantiateObject, objectId, component);
    }

    public void SynchObject(int objectId, object[] synchData)
    {
        // Checked before the dictionary is built; a snapshot taken while disconnected is simply
        // lost.
        if (!Parent.IsConnected) return;

        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, objectId);
        _parameters.Add(1, synchData);

        // Snapshots follow each other every half second, so a lost one needs no resend.
        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.SynchObject, _parameters, false, 1, true);
    }

    public void DestroyObject(int ownerId, int objectId)
    {
        // obj == null also matches components Unity has already destroyed, because
        // UnityEngine.Object overloads ==, so dead entries are pruned here too. The local removal
        // happens even when nothing is sent.
        MultiplayerObjects.RemoveAll(obj => obj == null || (obj.OwnerId == ownerId && obj.ObjectId == objectId));
        if (isInGame)
            Send(OperationCode.DestroyObject, ownerId, objectId);
    }

    public void ExitGame()
    {
        // Cleared before sending, so events for this game that still arrive are ignored, and a
        // later disconnect does not call DisconnectedFromServer.
        isInGame = false;
        Send(OperationCode.ExitGame);
    }

    public void ChangeReadyState(bool isReady)
    {
        Send(OperationCode.ChangeReadyState, isReady);
    }

    /// <summary>
    /// The server answers with QuitLobby, raised as QuitFromLobby.
    /// </summary>
    public void QuitLobby()
    {
        Send(OperationCode.QuitLobby);
    }

    public int GetNewObjectId()
    {
        // Post-increment: the first call after GameCreated returns 0, the next 1, and so on.
        return lastObjectId++;
    }

    public void QuickJoinGame(int[] availableTracks)
    {
        Send(OperationCode.QuickJoinGame, availableTracks);
    }

    /// <summary>
    /// Players sending the same set of names meet in one private lobby; the game is created when
    /// all of them are in, or on ForceGameCenterGameStart.
    /// </summary>
    public void CreateNewGameCenterGame(string[] userNames, int trackIndex)
    {
        Send(OperationCode.CreateNewGameCenterGame, userNames, trackIndex);
    }

    public void ForceGameCenterGameStart()
    {
        // Sends the same ForceGameStart operation as ForceGooglePlayModelGameStart.
        Send(OperationCode.ForceGameStart);
    }

    public void ForceGooglePlayModelGameStart()
    {
        Send(OperationCode.ForceGameStart);
    }

    /// <summary>
    /// Asks for the track of the private game that names playerId; answered by
    /// GameCenterGameLevelChecked.
    /// </summary>
    public void CheckLevel(string playerId)
    {
        Send(OperationCode.CheckLevel, playerId);
    }

    private void Send(OperationCode code, params object[] values)
    {
        // No queueing: a call made while disconnected is dropped. Sent operations are reliable on
        // channel 0, unlike the unreliable channel 1 used by SynchObject.
        if (!Parent.IsConnected) return;

        var _parameters = new Dictionary<byte, object>();
        for (int i = 0; i < values.Length; i++)
        {
            // Argument i becomes key (byte)i. For example, FindNewGame(2, 5, 1) sends {0: 2, 1: 5,
            // 2: 1}. Calls in this class pass at most four values.
            _parameters.Add((byte)i, values[i]);
        }

        (Parent as PhotonServer).Peer.OpCustom((byte)code, _parameters, true, 0, true);
    }

    private ARace RaceRules
    {
        // Null when no model is loaded, so each caller checks it before use.
        get { return GameManager.Instance.CurrentModel != null ? GameManager.Instance.CurrentModel.RaceRules : null; }
    }

    private AMultiplayerObject FindObject(int ownerId, int objectId)
    {
        return MultiplayerObjects.FirstOrDefault(obj => obj != null && obj.OwnerId == ownerId && obj.ObjectId == objectId);
    }

    void HandleDisconnected(object sender, EventArgs e)
    {
        // Disconnects while only in the lobby, or after ExitGame, do not reach the race.
        if (!isInGame) return;

        isInGame = false;
        if (RaceRules != null)
            RaceRules.DisconnectedFromServer();
    }

    void HandleEventRecived(object sender, PhotonEventArgs e)
    {
        var p = e.EventData.Parameters;
        AMultiplayerObject target;
        switch (e.EventData.Code)
        {
            case (byte)OperationCode.UserJoined:
                // Each event is raised only when it has subscribers; otherwise the message is
                // dropped.
                if (UserJoined != null)
                    UserJoined(this, new UserJoinedArgs((string[])p[0]));
                break;
            case (byte)OperationCode.UserStatesChanged:
                if (UserStatesChanged != null)
                    UserStatesChanged(this, new UserStateChangedArgs((string[])p[0], (bool[])p[1]));
                break;
            case (byte)OperationCode.CounterChanged:
                if (CounterChanged != null)
                    CounterChanged(this, new GameCounterEventArgs((int)p[0]));
                break;
            case (byte)OperationCode.TrackIndexChanged:
                if (TrackIndexChanged != null)
                    TrackIndexChanged((int)p[0]);
                break;
            case (byte)OperationCode.AlternativeRaceAvailable:
                if (AlternativeRaceAvailable != null)
                    AlternativeRaceAvailable(this, new AlternativeRaceEventArgs((bool)p[0], (int[])p[1]));
                break;
            case (byte)OperationCode.QuitLobby:
                if (QuitFromLobby != null)
                    QuitFromLobby(this, EventArgs.Empty);
                break;
            case (byte)OperationCode.CheckLevel:
                if (GameCenterGameLevelChecked != null)
                    GameCenterGameLevelChecked((int)p[0]);
                break;
            case (byte)OperationCode.GameCreated:
                // Set before GameCreated is raised: the race reads them while it loads.
                PlayerId = (int)p[0];
                IsMaster = (bool)p[1];
                NumberOfPlayers = (int)p[2];
                // Five start slots are shared by players and AI. For example, 3 players give 2 AI,
                // and 5 or more give 0.
                NumberOfAI = Math.Max(0, 5 - NumberOfPlayers);
                // Objects and ids from a previous game are dropped so that owner/id pairs from the
                // new game cannot match them.
                MultiplayerObjects.Clear();
                lastObjectId = 0;
                isInGame = true;
                // The lobby screen stops listening on GameCreated, so the track goes first.
                if (TrackIndexChanged != null)
                    TrackIndexChanged((int)p[3]);
                if (GameCreated != null)
                    GameCreated(this, EventArgs.Empty);
                break;
            case (byte)OperationCode.Start:
                // A Start arriving outside a game is ignored.
                if (isInGame && RaceRules != null)
                    RaceRules.AllPlayersReady();
                break;
            case (byte)OperationCode.ExitGame:
                // Once the local player has exited, further ExitGame events are ignored. Otherwise
                // the id in p[0] goes to the race as the player who left.
                if (!isInGame) break;
                if (UserQuit != null)
                    UserQuit(this, EventArgs.Empty);
                if (RaceRules != null)
                    RaceRules.PlayerDisconnected((int)p[0]);
                break;
            case (byte)OperationCode.MakeMaster:
                if (!isInGame) break;
                // Set before the race is told, so MakeMaster already sees IsMaster true.
                IsMaster = true;
                if (RaceRules != null)
                    RaceRules.MakeMaster();
                break;
            case (byte)OperationCode.InstantiateObject:
                if (!isInGame) break;
                // The component name in p[2] both names the new GameObject and selects the
                // component to add.
                var gameObject = new GameObject((string)p[2]);
                var multiplayerObject = gameObject.AddComponent((string)p[2]) as AMultiplayerObject;
                // Owner and id are assigned before registration, so later RPC and synch events can
                // find the object through FindObject.
                multiplayerObject.AssignOwnerAndId((int)p[0], (int)p[1]);
                MultiplayerObjects.Add(multiplayerObject);
                break;
            case (byte)OperationCode.RPC:
                // Events for objects that are unknown, not yet instantiated or already removed are
                // dropped silently.
                target = isInGame ? FindObject((int)p[0], (int)p[1]) : null;
                if (target != null)
                    target.RPC((string)p[2], (object[])p[3]);
                break;
            case (byte)OperationCode.SynchObject:
                target = isInGame ? FindObject((int)p[0], (int)p[1]) : null;
                if (target != null)
                    target.SynchObject((object[])p[2]);
                break;
            case (byte)OperationCode.DestroyObject:
                target = isInGame ? FindObject((int)p[0], (int)p[1]) : null;
                if (target != null)
                {
                    // Removed from the list before RemoteDestroy runs, so no later event can reach
                    // it. Unlike the local DestroyObject, nothing is sent back.
                    MultiplayerObjects.Remove(target);
                    target.RemoteDestroy();
                }
                break;
            default:
                break;
        }
    }
}
