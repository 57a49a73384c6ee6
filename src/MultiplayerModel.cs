/*
 * Runs the standard server multiplayer race. loadLevel registers the lobby handlers and asks the
 * server for a game matching the selected ship's difficulty and the current track. When the server
 * reports GameCreated, the race rules are pointed at this model, reset, and the race is loaded.
 * Joined players' names are kept in UserNames. First and second place earn hard and soft currency
 * scaled by difficulty, and this mode can override the single-player AI speed modifier.
 */
using UnityEngine;
using System;

[Serializable]
public class MultiplayerModel : AModeModel
{

    #region INITIAL PLAYER CONDITIONS
    public int PlayerStartingPosition;
    /// <summary>
    /// Base rewards before the difficulty multiplier; the hard amount goes to BigPoints and the
    /// soft amount to SmallPoints.
    /// </summary>
    public int HardFirstPrize;
    public int SoftFirstPrize;
    public int HardSecondPrize;
    public int SoftSecondPrize;

    public float EasyPrizeMultiplayer;
    public float NormalPrizeMultiplayer;
    public float HardPrizeMultiplayer;
    #endregion

    #region TRACK COMPONENT
    public MultiplayerTrackComponen[] trackComponents;
    #endregion

    /// <summary>
    /// Consulted only when Override is set.
    /// </summary>
    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

    /// <summary>
    /// Overwritten with each UserJoined event's name list.
    /// </summary>
    public String[] UserNames;

    public event EventHandler GameStarting;

    protected virtual void OnGameStarting(EventArgs e) {
        var handler = GameStarting;
        if (handler != null) handler(this, e);
    }

    #region GAMEMODEL
    public override void init()
    {
        // One multiplayer track component per game track, each initialized under the
        // MultiplayerMode key.
        trackComponents = new MultiplayerTrackComponen[GameManager.Instance.tracks.Length];

        //Init Track Components
        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new MultiplayerTrackComponen();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("MultiplayerMode");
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
    /// Handlers are attached before FindNewGame so a fast reply is still handled. The difficulty is
    /// sent as an integer, and the last argument is 0 here.
    /// </summary>
    public override void loadLevel()
    {
        GameManager.Instance.singlePlayer.RestoreEnemies();

        GameManager.Instance.server.MultiplayerGame.GameCreated += HandleGameCreated;
        GameManager.Instance.server.MultiplayerGame.QuitFromLobby += HandleQuitFromLobby;
        GameManager.Instance.server.MultiplayerGame.UserJoined += HandleUserJoined;

        GameManager.Instance.server.MultiplayerGame.FindNewGame((int)MultiplayerDifficulty, currentTrack, 0);
    }

    /// <summary>
    /// Detaches the lobby handlers, then clears ShipsRoot and WasInitialized so the race starts
    /// fresh with this model before GameStarting is raised and loading continues.
    /// </summary>
    void HandleGameCreated(object sender, EventArgs e) {
        UnregisterEvents();

        (RaceRules as MultiplayerRace).raceModel = this;
        (RaceRules as MultiplayerRace).ShipsRoot = null;
        (RaceRules as MultiplayerRace).WasInitialized = false;

        OnGameStarting(EventArgs.Empty);

        GA.API.Design.NewEvent("Multiplayer Race Started", CurentTrackIndex); // design
        //load race when server sent relevant data
        base.loadLevel();
    }

    /// <summary>
    /// Only detaches the handlers; no state is reset.
    /// </summary>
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
    /// Only places 1 and 2 are rewarded, and the soft prize is also sent to the leaderboard.
    /// </summary>
    public override void checkScore()
    {
        int place = RaceRules.Player.Stats.Place;
        int hardPrize = 0;
        int softPrize = 0;

        if (place == 1)
        {
            GetFirstPrize(out hardPrize, out softPrize);
        }
        else if (place == 2)
        {
            GetSecondPrize(out hardPrize, out softPrize);
        }

        GameManager.Instance.player.BigPoints += hardPrize;
        GameManager.Instance.player.SmallPoints += softPrize;
        LeaderboardManager.AddScore(softPrize);

        GA.API.Design.NewEvent(string.Format("Place Obtained In Multiplayer {0}", CurentTrackIndex), RaceRules.Player.Stats.Place); // design
    }

    /// <summary>
    /// Reports the soft prize for a place without awarding it; other places give 0.
    /// </summary>
    public override int getRaceSoftPrize(int place)
    {
        int hardPrize = 0;
        int softPrize = 0;

        if (place == 1)
        {
            GetFirstPrize(out hardPrize, out softPrize);
        }
        else if (place == 2)
        {
            GetSecondPrize(out hardPrize, out softPrize);
        }

        return softPrize;
    }

    /// <summary>
    /// Example: HardFirstPrize 4 and SoftFirstPrize 300 with a multiplier of 1.5 give 6 and 450.
    /// </summary>
    public void GetFirstPrize(out int hardPrize, out int softPrize)
    {
        var multiplyer = GetDifficultyPrizeMultiplyer();

        hardPrize = Mathf.RoundToInt(HardFirstPrize * multiplyer);
        softPrize = Mathf.RoundToInt(SoftFirstPrize * multiplyer);
    }

    public void GetSecondPrize(out int hardPrize, out int softPrize)
    {
        var multiplyer = GetDifficultyPrizeMultiplyer();

        hardPrize = Mathf.RoundToInt(HardSecondPrize * multiplyer);
        softPrize = Mathf.RoundToInt(SoftSecondPrize * multiplyer);
    }

    /// <summary>
    /// Categories outside the three cases fall back to the normal multiplier.
    /// </summary>
    float GetDifficultyPrizeMultiplyer()
    {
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

    public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty
    {
        get { return GameManager.Instance.player.Selected.getShipProfile().multiplayerDiffCategory; }
    }

    /// <summary>
    /// Leaves the server game before the base quit.
    /// </summary>
    public override void quit()
    {
        GameManager.Instance.server.MultiplayerGame.ExitGame();
        base.quit();
    }

    /// <summary>
    /// Returns this mode's modifier when Override is set, otherwise the shared single-player one.
    /// </summary>
    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() {
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
    #endregion

}
