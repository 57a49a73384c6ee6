using System;
using System.Collections.Generic;

/// <summary>
/// Networked game session covering matchmaking, lobby, object sync and RPC.
/// </summary>
public interface IMultiplayerGame
{
    /// <summary>
    /// The matchmaking and lobby methods return void, so their outcomes surface through these
    /// events or the properties below.
    /// </summary>
    event System.EventHandler GameCreated;
    event System.EventHandler<UserJoinedArgs> UserJoined;
    event System.EventHandler<UserStateChangedArgs> UserStatesChanged;
    event System.EventHandler UserQuit;
    event System.EventHandler QuitFromLobby;
	/// <summary>
	/// This event, like TrackIndexChanged, passes a bare int instead of EventArgs.
	/// </summary>
	event System.Action<int> GameCenterGameLevelChecked;
	event System.EventHandler<AlternativeRaceEventArgs> AlternativeRaceAvailable;
    event System.EventHandler<GameCounterEventArgs> CounterChanged;
    event System.Action<int> TrackIndexChanged;

    /// <summary>
    /// Gets or sets the multiplayer objects.
    /// </summary>
    /// <value>The multiplayer objects on the level.</value>
    List<AMultiplayerObject> MultiplayerObjects { get; set; }
    
    /// <summary>
    /// Gets the player id.
    /// </summary>
    /// <value>The player id.</value>
    int PlayerId { get; set; }

    /// <summary>
    /// These are settable through the interface, so any holder of the reference can change role,
    /// counts or parent.
    /// </summary>
    bool IsMaster { get; set; }
    /// <summary>
    /// NumberOfPlayers and NumberOfAI are separate counts, and nothing in this interface ties them
    /// together or bounds them.
    /// </summary>
    int NumberOfPlayers { get; set; }
    int NumberOfAI { get; set; }
    AServer Parent { get; set; }

    /// <summary>
    /// Finds a new game for the User.
    /// </summary>
     void FindNewGame(int difficultyLevel, int trackIndex, int gameMode);
    /// <summary>
    /// If an implementer is a MonoBehaviour, Unity also calls this Start by itself once, in
    /// addition to any explicit call.
    /// </summary>
    void Start();

    /// <summary>
    /// RPC call on the specified objectId.
    /// </summary>
    /// <param name="objectId">Object id.</param>
    /// <param name="functionName">Function name.</param>
    /// <param name="parameters">Parameters.</param>
    void RPC(int ownerId, int objectId, string functionName, params object[] parameters);

    /// <summary>
    /// Instantiates a new networkedObject with given component on the specified objectId.
    /// </summary>
    /// <returns>The object.</returns>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="component">Component.</param>
    void InstantiateObject(int objectId, string component);

    /// <summary>
    /// Synchs the object with given data.
    /// </summary>
    /// <param name="objectId">Object identifier.</param>
    /// <param name="synchData">The data for the Synchronisation.</param>
    void SynchObject(int objectId, object[] synchData);

    /// <summary>
    /// Destroies the networkedObject with given objectId.
    /// </summary>
    /// <param name="ownerId">Owner identifier.</param>
    /// <param name="objectId">Object identifier.</param>
    void DestroyObject(int ownerId, int objectId);

    /// <summary>
    /// Exits the game and returns to the startscreen.
    /// </summary>
    void ExitGame();

    /// <summary>
    /// Changes the lobby ready state.
    /// </summary>
    /// <param name="isReady">If set to <c>true</c> is ready.</param>
    void ChangeReadyState(bool isReady);

    /// <summary>
    /// Quits the lobby and returns to the startscreen.
    /// </summary>
    void QuitLobby();

    /// <summary>
    /// Gets a new and not used ObjectId.
    /// </summary>
    /// <returns>The new object Id.</returns>
    int GetNewObjectId();

    /// <summary>
    /// Joines a quickGame.
    /// </summary>
    /// <param name="availableTracks">Available tracks.</param>
    void QuickJoinGame(int[] availableTracks);

	/* ONLY FOR IOS */

	/// <summary>
	/// Creates the new game center game.
	/// </summary>
	/// <param name="userNames">User names.</param>
    void CreateNewGameCenterGame(string[] userNames, int trackIndex);

	/// <summary>
	/// Forces the game center game start.
	/// </summary>
	void ForceGameCenterGameStart();

	/* ONLY FOR ANDROID */

	/// <summary>
	/// Forces the google play modelgame start.
	/// </summary>
	void ForceGooglePlayModelGameStart();

	/// <summary>
	/// Checks the level.
	/// </summary>
	/// <param name="playerId">Player identifier.</param>
	void CheckLevel(string playerId);
}
