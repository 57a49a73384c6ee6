/*
 * Runs a Game Center multiplayer race mode on top of the game server. After matchmaking ends, the
 * private handlers either report the result at once or first reconnect and fast-login, and they
 * signal the outcome through FindGameFinished, FindGameCancelled or CannotReasumeServerConection.
 * loadLevel asks the server to create a game. The base level load is held back until
 * HandleGameCreated sees the server's confirmation. At the end of a race, checkScore exits the
 * server game and credits placement prizes. Those prizes are scaled by a multiplier taken from the
 * selected ship's difficulty category.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameCenterModel : AModeModel
{
	public int PlayerStartingPosition;

	/// <summary>
	/// Base prizes for first and second place. GetFirstPrize and GetSecondPrize multiply them by
	/// the difficulty multiplier and round the result to the nearest int.
	/// </summary>
	public int HardFirstPrize;
	public int SoftFirstPrize;
	public int HardSecondPrize;
	public int SoftSecondPrize;

	/// <summary>
	/// One multiplier per difficulty category, picked by GetDifficultyPrizeMultiplyer.
	/// </summary>
	public float EasyPrizeMultiplayer;
	public float NormalPrizeMultiplayer;
	public float HardPrizeMultiplayer;

	public bool PlayerAuthenticated = false;

	public MultiplayerTrackComponen[] trackComponents;

	/// <summary>
	/// Names sent to CreateNewGameCenterGame. loadLevel reads them through
	/// GameManager.Instance.multiplayer.GameCenter rather than through this instance.
	/// </summary>
	public List<string> UserNames = new List<string>();

	public bool WasInvited = false;

    private string _originalPlayerName;

	public event EventHandler GameStarting;
    protected virtual void OnPlayerDataLoadedEvent(string arg1, bool arg2, Texture2D arg3)
    {
        // The delegate is copied to a local before the null check, so a subscriber removed between
        // the check and the call cannot cause a null invocation.
        Action<string, bool, Texture2D> handler = PlayerDataLoadedEvent;
        if (handler != null) handler(arg1, arg2, arg3);
    }

    /// <summary>
    /// Raised only when FastLogin succeeds. The matchmaking handlers attach one-shot lambdas to it,
    /// and those lambdas raise the final find-game event.
    /// </summary>
    public event Action ConnectionRestored;
    protected virtual void OnConnectionRestored()
    {
        Action handler = ConnectionRestored;
        if (handler != null) handler();
    }


	protected virtual void OnGameStarting(EventArgs e) {
		EventHandler handler = GameStarting;
		if (handler != null) handler(this,e);
	}

	public event EventHandler FindGameCancelled;

	/// <summary>
	/// Raised when resuming fails, either through a server disconnect or a rejected FastLogin.
	/// Every path that raises this event or ConnectionRestored then sets both to null. Subscribers
	/// therefore last for one reconnection attempt only and must be added again for the next one.
	/// </summary>
	public event Action CannotReasumeServerConection;
	protected virtual void OnCannotReasumeServerConection() {
        Action handler = CannotReasumeServerConection;
		if (handler != null) handler();
	}

	protected virtual void OnFindGameCanceled(EventArgs e) {
		EventHandler handler = FindGameCancelled;
		if (handler != null) handler(this,e);
	} 

	public event EventHandler FindGameFinished;

	protected virtual void OnFindGameFinished(EventArgs e) {
		EventHandler handler = FindGameFinished;
		if (handler != null) handler(this,e);
	}
    public event System.Action<string, bool, Texture2D> PlayerDataLoadedEvent;


	public bool AutostartGame { get; set; }

	public string GetGameCenterAlias ()
	{
        return string.Empty;
	}

	/// <summary>
	/// Returns string.Empty, and CheckLevel sends this value to the server as the id.
	/// </summary>
	public string GetGameCenterId ()
	{
        return string.Empty;
	}

	public void Authenticate ()
	{
	}

    private void PlayerAthenticated()
    {
    }

    private void HandleplayerLoggedOut()
    {
    }

	/// <summary>
	/// With a live connection, FindGameFinished is raised at once. Otherwise the reconnect handlers
	/// are hooked, a one-shot ConnectionRestored lambda is queued and Connect is started.
	/// FindGameFinished then fires only after HandleReconnected and a successful FastLogin.
	/// </summary>
	private void MatchFound (int obj)
	{
		UnsubscribeEvents ();

		if (GameManager.Instance.server.IsConnected) {
			this.OnFindGameFinished (EventArgs.Empty);
		} else {
            
			// Both handlers are added together and each one removes both, so whichever server
			// event arrives first decides the attempt.
			GameManager.Instance.server.Connected += HandleReconnected;
			GameManager.Instance.server.Disconnected += HandleDisconnected;
			ConnectionRestored += () => {
				OnFindGameFinished (EventArgs.Empty);
                CannotReasumeServerConection = null;
                ConnectionRestored = null;
			};
			GameManager.Instance.server.Connect ();
		}
	}







	/// <summary>
	/// A restored socket alone does not raise ConnectionRestored. The session is first resumed
	/// through FastLogin.
	/// </summary>
	private void HandleReconnected (object sender, EventArgs e)
	{
		GameManager.Instance.server.Connected -= HandleReconnected;
		GameManager.Instance.server.Disconnected -= HandleDisconnected;
		FastLogin ();
	}
	
	private void HandleDisconnected (object sender, EventArgs e)
	{
		GameManager.Instance.server.Connected -= HandleReconnected;
		GameManager.Instance.server.Disconnected -= HandleDisconnected;
		OnCannotReasumeServerConection ();
        CannotReasumeServerConection = null;
        ConnectionRestored = null;
	}

    
	private void FastLogin ()
	{
		// Both handlers are declared as null first so each lambda can refer to both when detaching
		// them. Whichever login result arrives first removes both handlers, so a later result
		// reaches neither.
		EventHandler loginSucceeded = null;
		EventHandler loginFailed = null;
		loginFailed = (sender, e) => {
			GameManager.Instance.server.User.LoginSuccessful -= loginSucceeded;
			GameManager.Instance.server.User.LoginUnsuccessful -= loginFailed;
			OnCannotReasumeServerConection ();
            CannotReasumeServerConection = null;
            ConnectionRestored = null;
        };

		loginSucceeded = (sender, e) => {
			GameManager.Instance.server.User.LoginSuccessful -= loginSucceeded;
			GameManager.Instance.server.User.LoginUnsuccessful -= loginFailed;
			OnConnectionRestored ();
            CannotReasumeServerConection = null;
            ConnectionRestored = null;
        };
		
		GameManager.Instance.server.User.LoginSuccessful += loginSucceeded;
		GameManager.Instance.server.User.LoginUnsuccessful += loginFailed;
		GameManager.Instance.server.User.FastLogin ();
	}

	/// <summary>
	/// Takes the same reconnection path as MatchFound, but the outcome reported is
	/// FindGameCancelled.
	/// </summary>
	private void MathmakingFailed (string obj)
	{
		UnsubscribeEvents ();

		if (GameManager.Instance.server.IsConnected) {
			this.OnFindGameCanceled (EventArgs.Empty);
		} else {
            
			GameManager.Instance.server.Connected += HandleReconnected;
			GameManager.Instance.server.Disconnected += HandleDisconnected;
			ConnectionRestored += () => {
				OnFindGameCanceled (EventArgs.Empty);
                CannotReasumeServerConection = null;
                ConnectionRestored = null;
			};
			GameManager.Instance.server.Connect ();
		}
	}

	private void MatchmakingCancelled ()
	{
		UnsubscribeEvents ();

		if (GameManager.Instance.server.IsConnected) {
			this.OnFindGameCanceled (EventArgs.Empty);
		} else {
			
			GameManager.Instance.server.Connected += HandleReconnected;
			GameManager.Instance.server.Disconnected += HandleDisconnected;
			ConnectionRestored += () => {
				OnFindGameCanceled (EventArgs.Empty);
                CannotReasumeServerConection = null;
                ConnectionRestored = null;
			};
			GameManager.Instance.server.Connect ();
		}
	}
	
	public IEnumerator FindGame (int track)
	{
        // The enumerator ends on its first MoveNext without yielding a value.
        yield break;
	}

	private void  UnsubscribeEvents ()
	{
	}

	/// <summary>
	/// Builds one component per entry of GameManager.Instance.tracks, each holding its own index.
	/// CurrentTrackComponent and getTrackComponentSize read this array, so init must run before
	/// either of them.
	/// </summary>
	public override void init ()
	{
		trackComponents = new MultiplayerTrackComponen[GameManager.Instance.tracks.Length];
		
		for (int i = 0; i < trackComponents.Length; i++) {
			trackComponents [i] = new MultiplayerTrackComponen ();
			trackComponents [i].trackIndex = i;
			trackComponents [i].init ("MultiplayerMode");	
		}

	}

	public override ATrackComponent CurrentTrackComponent {
		get {
			return trackComponents [currentTrack];
		}
	}

	public override int getTrackComponentSize ()
	{
		return trackComponents.Length;
	}

	/// <summary>
	/// Does not load the level itself. It restores the single-player enemies, listens for lobby
	/// events and asks the server to create a game for UserNames on the current track. The level
	/// actually loads in HandleGameCreated.
	/// </summary>
	public override void loadLevel ()
	{
		GameManager.Instance.singlePlayer.RestoreEnemies ();

		GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
		GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
		GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;
		GameManager.Instance.server.MultiplayerGame.CreateNewGameCenterGame (GameManager.Instance.multiplayer.GameCenter.UserNames.ToArray (), CurentTrackIndex);
	}

	
	private void HandleGameCreated (object sender, EventArgs e)
	{
		// The lobby handlers are removed first, so a repeated GameCreated event cannot load the
		// level twice. The race's ShipsRoot and WasInitialized are cleared before GameStarting is
		// raised and base.loadLevel runs.
		UnregisterEvents ();
		(RaceRules as MultiplayerRace).ShipsRoot = null;
		(RaceRules as MultiplayerRace).WasInitialized = false;
		OnGameStarting (EventArgs.Empty);
		GA.API.Design.NewEvent ("GameCenter Race Started", CurentTrackIndex);
		base.loadLevel ();
	}

	private void HandleQuitFromLobby (object sender, EventArgs e)
	{
		// Leaving the lobby only drops the listeners and loads nothing.
		UnregisterEvents ();
	}

	private void HandleUserJoined (object sender, UserJoinedArgs e)
	{
		Debug.Log (e.Names);
	}

	private void UnregisterEvents ()
	{
		GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
		GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
		GameManager.Instance.server.MultiplayerGame.UserJoined -= HandleUserJoined;
	}

	/// <summary>
	/// Place 1 or 2 earns a scaled prize and any other place earns zero. For example,
	/// HardFirstPrize 8 and SoftFirstPrize 100 with a 1.25 multiplier give 10 hard and 125 soft.
	/// Only the soft prize is sent to the leaderboard.
	/// </summary>
	public override void checkScore ()
	{
		int place = this.RaceRules.Player.Stats.Place;
		int hardPrize = 0;
		int softPrize = 0;

		if (place == 1) {
			GetFirstPrize (out hardPrize, out softPrize);
		} else if (place == 2) {
			GetSecondPrize (out hardPrize, out softPrize);
		}

		GameManager.Instance.server.MultiplayerGame.ExitGame ();

		GameManager.Instance.player.BigPoints += hardPrize;
		GameManager.Instance.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);

		GA.API.Design.NewEvent (string.Format ("Place Obtained In GameCenter {0}", CurentTrackIndex), RaceRules.Player.Stats.Place);
	
	}

	public void GetFirstPrize (out int hardPrize, out int softPrize)
	{
		float multiplyer = GetDifficultyPrizeMultiplyer ();
		hardPrize = Mathf.RoundToInt (HardFirstPrize * multiplyer);
		softPrize = Mathf.RoundToInt (SoftFirstPrize * multiplyer);
	}
	
	public void GetSecondPrize (out int hardPrize, out int softPrize)
	{
		float multiplyer = GetDifficultyPrizeMultiplyer ();
		hardPrize = Mathf.RoundToInt (HardSecondPrize * multiplyer);
		softPrize = Mathf.RoundToInt (SoftSecondPrize * multiplyer);
	}

	private float GetDifficultyPrizeMultiplyer ()
	{
		// NORMAL shares its branch with default, so any category without its own case returns
		// NormalPrizeMultiplayer.
		switch (this.MultiplayerDifficulty) {
		case ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY:
			return EasyPrizeMultiplayer;
		case ShipProfile.MULTIPAYER_DIFF_CATEGORY.NORMAL:
		default:
			return NormalPrizeMultiplayer;
		case ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD:
			return HardPrizeMultiplayer;
		}
	}

		
	/// <summary>
	/// Read from the currently selected ship's profile on every access, so changing the selected
	/// ship changes the prize multiplier.
	/// </summary>
	public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty {
		get {
			return GameManager.Instance.player.Selected.getShipProfile().multiplayerDiffCategory;
		}
	}
	
	public override void quit ()
	{
		GameManager.Instance.server.MultiplayerGame.ExitGame ();
		base.quit ();
	}

	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier ()
	{
		return null;
	}

	/// <summary>
	/// The handler removes itself before invoking callback, so one server reply drives exactly one
	/// callback. It is attached before CheckLevel is sent, so a quick reply still reaches it.
	/// </summary>
	public void CheckLevel (Action <int> callback)
	{
		Action<int> levelChcked = null;

		levelChcked = delegate(int level) {
			GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked -= levelChcked;
			callback (level);
		};

		GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked += levelChcked;
		GameManager.Instance.server.MultiplayerGame.CheckLevel (GetGameCenterId ());
	}
    public void LoadPlayerPhoto(string playerGamecenterId)
    {
    }
}
