/*
 * Runs the destruction variant of server multiplayer. loadLevel asks the server to find a game for
 * the selected ship's difficulty and the current track, and HandleGameCreated points the race
 * rules at this model and loads the race. Players joining the lobby update UserNames. Rewards are
 * soft currency only, scaled by a difficulty multiplier, and this mode can override the AI speed
 * modifier.
 */
using UnityEngine;
using System;

[Serializable]
public class MultiDestructionRaceModel : AModeModel {
	
	#region INITIAL PLAYER CONDITIONS
	/// <summary>
	/// Soft rewards for first and second place before the difficulty multiplier; this mode has no
	/// hard prizes.
	/// </summary>
	public int SoftFirstPrize;
	public int SoftSecondPrize;

	public float EasyPrizeMultiplayer;
	public float NormalPrizeMultiplayer;
	public float HardPrizeMultiplayer;
	#endregion
	
	#region TRACK COMPONENT
    public MultiDestructionRaceTrackComponent[] trackComponents;
    #endregion

    /// <summary>
    /// Used only when its Override flag is set; otherwise the single-player modifier applies.
    /// </summary>
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
	
    /// <summary>
    /// Latest names reported by UserJoined. It is hidden from the Inspector because it is filled at
    /// runtime.
    /// </summary>
    [HideInInspector]
    public string[] UserNames;

    public event EventHandler GameStarting;

    protected virtual void OnGameStarting(EventArgs e) {
        var handler = GameStarting;
        if (handler != null) handler(this, e);
    }

    #region GAMEMODEL
    public override void init()
    {   
		// One destruction track component per game track, each initialized under the
		// MultiplayerDestructMode key.
		trackComponents = new MultiDestructionRaceTrackComponent[GameManager.Instance.tracks.Length];
		
		//Init Track Components
	    for(int i=0; i<trackComponents.Length; i++)
	    {
            trackComponents[i] = new MultiDestructionRaceTrackComponent();
			trackComponents[i].trackIndex = i;
            trackComponents[i].init("MultiplayerDestructMode");
	    }
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return trackComponents[currentTrack]; }
    }

	public override int getTrackComponentSize()
    {
		return trackComponents.Length;
    }
	
    
    /// <summary>
    /// The lobby handlers are registered before the search starts so the GameCreated reply cannot
    /// be missed. The difficulty enum is sent as its integer value, and the last argument is 1
    /// here.
    /// </summary>
    public override void loadLevel()
    {
        GameManager.Instance.singlePlayer.RestoreEnemies();

        GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;

        GameManager.Instance.server.MultiplayerGame.FindNewGame((int)MultiplayerDifficulty, currentTrack, 1);
    }

    /// <summary>
    /// Detaches the lobby handlers, points the race rules at this model and clears ShipsRoot and
    /// WasInitialized so the race rebuilds its ships. It then raises GameStarting and loads.
    /// </summary>
    void HandleGameCreated(object sender, EventArgs e) {
        UnregisterEvents();

        (RaceRules as MultiplayerDestructionRace).raceModel = this;
        (RaceRules as MultiplayerDestructionRace).ShipsRoot = null;
        (RaceRules as MultiplayerDestructionRace).WasInitialized = false;

        OnGameStarting(EventArgs.Empty);

        GA.API.Design.NewEvent("Multiplayer Race Started", CurentTrackIndex); // design
        //load race when server sent relevant data
        base.loadLevel();
    }

    void HandleQuitFromLobby(object sender, EventArgs e) {
        UnregisterEvents();
    }

    void HandleUserJoined(object sender, UserJoinedArgs e) {
        UserNames = e.Names;
    }

    void UnregisterEvents() {
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.GameCreated -= HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.UserJoined -= HandleUserJoined;
    }

    /// <summary>
    /// Places other than 1 and 2 earn nothing; hardPrize always stays 0 because the prize methods
    /// set it to 0.
    /// </summary>
    public override void checkScore() {
		int place = RaceRules.Player.Stats.Place;
		int hardPrize = 0;
		int softPrize = 0;
		
		if( place == 1){
			GetFirstPrize(out hardPrize, out softPrize);
		}
		else if( place == 2 ){
			GetSecondPrize(out hardPrize, out softPrize);
		}

        GameManager.Instance.player.BigPoints += hardPrize;
        GameManager.Instance.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);
		
		GA.API.Design.NewEvent(string.Format("Place Obtained In Multiplayer {0}", CurentTrackIndex),RaceRules.Player.Stats.Place); // design
    }

    /// <summary>
    /// Applies the same prize rule as checkScore but only reports the soft amount, without paying
    /// it out.
    /// </summary>
    public override int getRaceSoftPrize(int place)
    {
        int hardPrize = 0;
        int softPrize = 0;
		
		if( place == 1){
			GetFirstPrize(out hardPrize, out softPrize);
		}
		else if( place == 2 ){
			GetSecondPrize(out hardPrize, out softPrize);
		}
        
        return softPrize;
    }
    
	public void GetFirstPrize(out int hardPrize, out int softPrize){
        var multiplyer = GetDifficultyPrizeMultiplyer();

        hardPrize = 0;
        // Example: SoftFirstPrize 200 with an Easy multiplier of 0.5 gives 100.
        softPrize = Mathf.RoundToInt(SoftFirstPrize * multiplyer);
	}
	
	public void GetSecondPrize(out int hardPrize, out int softPrize){
        var multiplyer = GetDifficultyPrizeMultiplyer();

        hardPrize = 0;
        softPrize = Mathf.RoundToInt(SoftSecondPrize * multiplyer);
	}
    
    /// <summary>
    /// Unknown categories fall back to the normal multiplier.
    /// </summary>
    float GetDifficultyPrizeMultiplyer() {
        switch (MultiplayerDifficulty)
        {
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
    /// Leaves the server game, then runs the base quit.
    /// </summary>
    public override void quit() {
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() {
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
    #endregion
    
}
