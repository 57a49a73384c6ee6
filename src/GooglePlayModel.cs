/*
 * Runs a race mode whose opponents are gathered through the Google Play invite screen and whose
 * race is then created on the game server. FindGame opens the invite screen and waits for
 * ConnectedToRoom. MatchFound stores the room id and participant ids, makes sure the server link
 * is up (reconnecting and fast-logging in if needed), then raises FindGameFinished.
 * MathmakingFailed and MatchmakingCancelled take the same reconnect path but raise
 * FindGameCancelled. ConnectionRestored and CannotReasumeServerConection act as one-shot slots
 * that are cleared to null after each outcome. loadLevel asks the server to create the game for
 * the stored participants, and HandleGameCreated leaves the room and loads the race.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GooglePlayModel: AModeModel {
    
    #region INITIAL PLAYER CONDITIONS
    public int PlayerStartingPosition;
    /// <summary>
    /// Base first-place rewards before the difficulty multiplier; the hard amount is added to
    /// player.BigPoints and the soft amount to player.SmallPoints.
    /// </summary>
    public int HardFirstPrize;
    public int SoftFirstPrize;
    public int HardSecondPrize;
    public int SoftSecondPrize;

    /// <summary>
    /// Per-difficulty factors applied to both first and second prizes; GetDifficultyPrizeMultiplyer
    /// picks one by the selected ship's category.
    /// </summary>
    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;
    #endregion

    #region TRACK COMPONENT
    /// <summary>
    /// One component per entry of GameManager.Instance.tracks, built in init and indexed by
    /// currentTrack.
    /// </summary>
    public MultiplayerTrackComponen[] trackComponents;
    #endregion

    #region LOCAL DATA

    /// <summary>
    /// Participant ids of the matched room, set by MatchFound and sent to the server by loadLevel.
    /// </summary>
    public List<string> UserNames;

    /// <summary>
    /// Room id from MatchFound; HandleGameCreated uses it to leave the room once the server game
    /// exists.
    /// </summary>
    string _roomId;

    public bool WasInvited;

    public bool AutostartGame { get; set; }

    #endregion

    public event EventHandler GameStarting;
    /// <summary>
    /// Raised after a successful fast login; MatchFound, MathmakingFailed and MatchmakingCancelled
    /// each queue a one-shot continuation here.
    /// </summary>
    public event Action ConnectionRestored;
    public event EventHandler FindGameCancelled;
    public event EventHandler FindGameFinished;
    /// <summary>
    /// Raised when the reconnect or the fast login after matchmaking fails; it is cleared to null
    /// right after being raised.
    /// </summary>
    public event Action CannotReasumeServerConection;
    public event Action<string, bool, Texture2D> PlayerDataLoadedEvent;

    protected virtual void OnPlayerDataLoadedEvent(string arg1, bool arg2, Texture2D arg3) {
        Action<string, bool, Texture2D> handler = PlayerDataLoadedEvent;
        if (handler != null) handler(arg1, arg2, arg3);
    }

    protected virtual void OnConnectionRestored() {
        var handler = ConnectionRestored;
        if (handler != null) handler();
    }

    protected virtual void OnGameStarting(EventArgs e) {
        var handler = GameStarting;
        if (handler != null) handler(this, e);
    }

    protected virtual void OnCannotReasumeServerConection() {
        var handler = CannotReasumeServerConection;
        if (handler != null) handler();
    }

    protected virtual void OnFindGameCanceled(EventArgs e) {
        var handler = FindGameCancelled;
        if (handler != null) handler(this, e);
    }

    protected virtual void OnFindGameFinished(EventArgs e) {
        var handler = FindGameFinished;
        if (handler != null) handler(this, e);
    }

    #region GOOGLE_PLAY

    /// <summary>
    /// False when the service object is missing or UseGooglePlay is off; otherwise the service's
    /// own flag.
    /// </summary>
    public bool IsPlayerAuthenticated {
        get {
            if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
                return GameManager.Instance.GooglePlay.IsAuthenticated;
            }
            return false;
        }
    }

    /// <summary>
    /// Empty string when the service is missing or disabled; PlayerAthenticated copies this value
    /// into the player name.
    /// </summary>
    public string GetGooglePlayAlias() {
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            return GameManager.Instance.GooglePlay.PlayerAlias;
        }
        return String.Empty;
    }

    public string GetGooglePlayId() {
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            return GameManager.Instance.GooglePlay.PlayerId;
        }
        return String.Empty;
    }

    /// <summary>
    /// Does nothing when the service is off. PlayerAthenticated is attached before Authenticate
    /// runs so the handler is in place before the sign-in result can arrive.
    /// </summary>
    public void Authenticate() {
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            GameManager.Instance.GooglePlay.SignInSucceeded += PlayerAthenticated;
            GameManager.Instance.GooglePlay.Authenticate();
        }
    }

    /// <summary>
    /// Player name from before it was replaced by the alias; HandleplayerLoggedOut restores it.
    /// </summary>
    string _originalPlayerName;

    /// <summary>
    /// Runs once per Authenticate: it detaches itself, then watches SignInFailed so a later
    /// sign-out restores the name. Example: a player named A with alias B is renamed B, and A is
    /// kept in _originalPlayerName.
    /// </summary>
    void PlayerAthenticated(string responce) {
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            GameManager.Instance.GooglePlay.SignInSucceeded -= PlayerAthenticated;
            GameManager.Instance.GooglePlay.SignInFailed += HandleplayerLoggedOut;
        }

        _originalPlayerName = GameManager.Instance.player.name;
        GameManager.Instance.player.name = GetGooglePlayAlias();
    }

    /// <summary>
    /// Detaches itself, so the name is restored once per sign-in.
    /// </summary>
    void HandleplayerLoggedOut(string responce) {
        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            GameManager.Instance.GooglePlay.SignInFailed -= HandleplayerLoggedOut;
        }

        GameManager.Instance.player.name = _originalPlayerName;
    }

    /// <summary>
    /// Handler for ConnectedToRoom. LitJson deserializes the response into RoomInfo, and its
    /// participantIds become UserNames.
    /// </summary>
    void MatchFound(string response) {
        // Detaching first keeps a second room notification from running this again.
        UnsubscribeEvents();

        RoomInfo roomInfo = LitJson.JsonMapper.ToObject<RoomInfo>(response);

        UserNames = roomInfo.participantIds;
        _roomId = roomInfo.roomId;

        #region QuickFix For Server Disconect
        // With the server link up, the search finishes at once; otherwise FindGameFinished is held
        // back until HandleReconnected and FastLogin succeed.
        if (GameManager.Instance.server.IsConnected) {
            OnFindGameFinished(EventArgs.Empty);
        }
        else {
            // Both watchers are attached before Connect so either outcome is caught, and each
            // handler removes both.
            GameManager.Instance.server.Connected += HandleReconnected;
            GameManager.Instance.server.Disconnected += HandleDisconnected;
            // One-shot continuation that FastLogin's success path runs; it clears both events
            // afterwards so a stale continuation from an earlier search cannot fire later.
            ConnectionRestored += () => {
                OnFindGameFinished(EventArgs.Empty);
                CannotReasumeServerConection = null;
                ConnectionRestored = null;
            };
            GameManager.Instance.server.Connect();
        }
        #endregion
    }

    /// <summary>
    /// The connection is back: both watchers are dropped, then the player logs in again before
    /// ConnectionRestored is raised.
    /// </summary>
    void HandleReconnected(object sender, EventArgs e) {
        GameManager.Instance.server.Connected -= HandleReconnected;
        GameManager.Instance.server.Disconnected -= HandleDisconnected;
        FastLogin();
    }

    /// <summary>
    /// The reconnect failed: subscribers are notified, and both one-shot events are cleared,
    /// including any pending ConnectionRestored continuation.
    /// </summary>
    void HandleDisconnected(object sender, EventArgs e) {
        GameManager.Instance.server.Connected -= HandleReconnected;
        GameManager.Instance.server.Disconnected -= HandleDisconnected;

        OnCannotReasumeServerConection();
        CannotReasumeServerConection = null;
        ConnectionRestored = null;
    }

    /// <summary>
    /// Attaches a pair of self-removing handlers to the login result, then starts the fast login.
    /// Both delegates start as null so each lambda can reference the other when it unsubscribes.
    /// </summary>
    void FastLogin() {
        #region QuickFix For Server Disconect
        EventHandler fastLoginFailed = null;
        EventHandler fastLoginSuccess = null;

        fastLoginFailed = (sender, e) => {
            GameManager.Instance.server.User.LoginSuccessful -= fastLoginSuccess;
            GameManager.Instance.server.User.LoginUnsuccessful -= fastLoginFailed;

            OnCannotReasumeServerConection();
            CannotReasumeServerConection = null;
            ConnectionRestored = null;
        };

        // On success the queued continuation runs (for example raising FindGameFinished), then
        // both events are cleared.
        fastLoginSuccess = (sender, e) => {
            GameManager.Instance.server.User.LoginSuccessful -= fastLoginSuccess;
            GameManager.Instance.server.User.LoginUnsuccessful -= fastLoginFailed;

            OnConnectionRestored();
            CannotReasumeServerConection = null;
            ConnectionRestored = null;
        };

        GameManager.Instance.server.User.LoginSuccessful += fastLoginSuccess;
        GameManager.Instance.server.User.LoginUnsuccessful += fastLoginFailed;
        #endregion

        GameManager.Instance.server.User.FastLogin();
    }

    /// <summary>
    /// Same reconnect path as MatchFound, but the final outcome is FindGameCancelled.
    /// </summary>
    void MathmakingFailed(string obj) {
        UnsubscribeEvents();

        #region QuickFix For Server Disconect
        if (GameManager.Instance.server.IsConnected) {
            OnFindGameCanceled(EventArgs.Empty);
        }
        else {
            GameManager.Instance.server.Connected += HandleReconnected;
            GameManager.Instance.server.Disconnected += HandleDisconnected;
            ConnectionRestored += () => {
                OnFindGameCanceled(EventArgs.Empty);
                CannotReasumeServerConection = null;
                ConnectionRestored = null;
            };
            GameManager.Instance.server.Connect();
        }
        #endregion
    }

    /// <summary>
    /// Like MathmakingFailed: the cancellation is reported only once the server link is confirmed.
    /// </summary>
    void MatchmakingCancelled() {
        UnsubscribeEvents();

        #region QuickFix For Server Disconect
        if (GameManager.Instance.server.IsConnected) {
            OnFindGameCanceled(EventArgs.Empty);
        }
        else {
            GameManager.Instance.server.Connected += HandleReconnected;
            GameManager.Instance.server.Disconnected += HandleDisconnected;
            ConnectionRestored += () => {
                OnFindGameCanceled(EventArgs.Empty);
                CannotReasumeServerConection = null;
                ConnectionRestored = null;
            };
            GameManager.Instance.server.Connect();
        }
        #endregion
    }

    /// <summary>
    /// Coroutine that ends at once; the result arrives later through ConnectedToRoom. Removing
    /// MatchFound before adding it keeps one subscription when FindGame runs repeatedly.
    /// </summary>
    public IEnumerator FindGame(int track) {
        Debug.Log("show invite players");

        if (GameManager.Instance.GooglePlay != null && GameManager.Instance.GooglePlay.UseGooglePlay) {
            GameManager.Instance.GooglePlay.ConnectedToRoom -= MatchFound;
            GameManager.Instance.GooglePlay.ConnectedToRoom += MatchFound;
        }

        GPGSUnityPlugin.ShowInvitePlayers(1, 3);

        yield break;
    }

    void UnsubscribeEvents() {
        GameManager.Instance.GooglePlay.ConnectedToRoom -= MatchFound;
    }

    #endregion

    #region GAMEMODEL
    /// <summary>
    /// Builds one multiplayer track component per game track, storing its index and initializing it
    /// under the MultiplayerMode key.
    /// </summary>
    public override void init() {
        trackComponents = new MultiplayerTrackComponen[GameManager.Instance.tracks.Length];

        //Init Track Components
        for (int i = 0; i < trackComponents.Length; i++) {
            trackComponents[i] = new MultiplayerTrackComponen();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("MultiplayerMode");
        }
    }

    /// <summary>
    /// currentTrack must index the array that init built.
    /// </summary>
    public override ATrackComponent CurrentTrackComponent {
        get { return trackComponents[currentTrack]; }
    }

    public override int getTrackComponentSize() {
        return trackComponents.Length;
    }


    /// <summary>
    /// Subscribes to the server lobby events, then asks the server to create a game for the matched
    /// participants on the current track. The race itself loads later, in HandleGameCreated.
    /// </summary>
    public override void loadLevel() {
        GameManager.Instance.singlePlayer.RestoreEnemies();

        GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;

        // Copies the participant list into an array for the server call; this relies on MatchFound
        // having set UserNames.
        String[] usernamesArray = new String[UserNames.Count];

        for (int i = 0; i < UserNames.Count; i++) {
            usernamesArray[i] = UserNames[i];
        }

        GameManager.Instance.server.MultiplayerGame.CreateNewGameCenterGame(usernamesArray, CurentTrackIndex);
    }

    /// <summary>
    /// Unregisters the lobby handlers first so a repeated GameCreated cannot load twice. It then
    /// clears ShipsRoot and WasInitialized so the race reinitializes with the new ships.
    /// </summary>
    void HandleGameCreated(object sender, EventArgs e) {
        UnregisterEvents();

        (RaceRules as MultiplayerRace).ShipsRoot = null;
        (RaceRules as MultiplayerRace).WasInitialized = false;

        OnGameStarting(EventArgs.Empty);

        GA.API.Design.NewEvent("GameCenter Race Started", CurentTrackIndex); // design
        //load race when server sent relevant data

        GPGSUnityPlugin.LeaveRoom(_roomId);

        // The invite room has been left now that the server game exists; base.loadLevel continues
        // the load.
        base.loadLevel();
    }

    /// <summary>
    /// Leaving the lobby only detaches the handlers; no event is raised.
    /// </summary>
    void HandleQuitFromLobby(object sender, EventArgs e) {
        UnregisterEvents();
    }

    void HandleUserJoined(object sender, UserJoinedArgs e) {
        Debug.Log(e.Names);
    }

    void UnregisterEvents() {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.UserJoined -= HandleUserJoined;
    }

    /// <summary>
    /// Only first and second place earn prizes; any other place adds 0. The server game is exited
    /// before the rewards are added, and the soft prize is also the leaderboard score.
    /// </summary>
    public override void checkScore() {
        int place = RaceRules.Player.Stats.Place;
        int hardPrize = 0;
        int softPrize = 0;

        if (place == 1) {
            GetFirstPrize(out hardPrize, out softPrize);
        }
        else if (place == 2) {
            GetSecondPrize(out hardPrize, out softPrize);
        }

        GameManager.Instance.server.MultiplayerGame.ExitGame();
        GameManager.Instance.player.BigPoints += hardPrize;
        GameManager.Instance.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);

        GA.API.Design.NewEvent(string.Format("Place Obtained In GameCenter {0}", CurentTrackIndex), RaceRules.Player.Stats.Place); // design
    }

    /// <summary>
    /// Example: SoftFirstPrize 100 with a multiplier of 1.25 gives 125; Mathf.RoundToInt rounds to
    /// the nearest whole number.
    /// </summary>
    public void GetFirstPrize(out int hardPrize, out int softPrize) {
        var multiplyer = GetDifficultyPrizeMultiplyer();

        hardPrize = Mathf.RoundToInt(HardFirstPrize * multiplyer);
        softPrize = Mathf.RoundToInt(SoftFirstPrize * multiplyer);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize) {
        var multiplyer = GetDifficultyPrizeMultiplyer();

        hardPrize = Mathf.RoundToInt(HardSecondPrize * multiplyer);
        softPrize = Mathf.RoundToInt(SoftSecondPrize * multiplyer);
    }

    /// <summary>
    /// Chooses by the selected ship's category; a value outside the three cases falls back to the
    /// normal multiplier.
    /// </summary>
    float GetDifficultyPrizeMultiplyer() {
        switch (MultiplayerDifficulty) {
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY:
                return EasyPrizeMultiplayer;
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.HARD:
                return HardPrizeMultiplayer;
            case ShipProfile.MULTIPAYER_DIFF_CATEGORY.NORMAL:
                return NormalPrizeMultiplayer;
        }

        return NormalPrizeMultiplayer;
    }

    public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty {
        get { return GameManager.Instance.player.Selected.getShipProfile().multiplayerDiffCategory; }
    }

    /// <summary>
    /// Exits the server game before the base quit logic runs.
    /// </summary>
    public override void quit() {
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() {
        return null;
    }
    #endregion

    #region JSON FUNCTIONS

    /// <summary>
    /// Asks the server for this player's level, keyed by the Google Play id; an empty id is sent
    /// when the service is off. The handler removes itself before invoking callback, so each
    /// CheckLevel call delivers one result.
    /// </summary>
    public void CheckLevel(Action<int> callback) {
        Action<int> levelChcked = null;
        levelChcked = level => {
            GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked -= levelChcked;
            callback(level);
        };

        GameManager.Instance.server.MultiplayerGame.GameCenterGameLevelChecked += levelChcked;
        GameManager.Instance.server.MultiplayerGame.CheckLevel(GetGooglePlayId());
    }

    public void LoadPlayerPhoto(string playerGamecenterId) {
        
    }

    #endregion
}
