/*
 * Sets up single races against AI. init restores the saved laps and difficulty index, creates a
 * track component per track with its lap count, and pushes laps and difficulty into the race
 * rules. loadLevel picks the enemy set for the current difficulty and starts loading only when the
 * track is unlocked. The UI steps laps and difficulty with wraparound, and each change is saved to
 * preferences and mirrored into RaceRules.
 */
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class SingleRaceModel : AModeModel {
	
	#region TRACK COMPONENT
    [HideInInspector]
    public SingleRaceTrackComponent[] TrackComponents;
    #endregion
	
    public SingleRaceEnemies[] EnemiesPerDificulty;

    /// <summary>
    /// Default of 3 laps, replaced by the saved value in init.
    /// </summary>
    int _laps = 3;
    public int MaxLaps = 5;

    private int _currentDiffIndex;

    /// <summary>
    /// Read for each track index in init, so it needs one entry per track; DifficultyLevelsPerTrack
    /// is likewise indexed by currentTrack.
    /// </summary>
    public int[] LapsPerTrack;
    public int[] DifficultyLevelsPerTrack;

    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;
	
    #region GAMEMODEL
    public override void init()
    {
        // Saved values win; the field values are only fallbacks when nothing is stored.
        _laps = PreferencesWrapper.loadIntPropery("SingleRaceLaps", _laps);
        _currentDiffIndex = PreferencesWrapper.loadIntPropery("SingleRaceDiffIndex", _currentDiffIndex);

		TrackComponents = new SingleRaceTrackComponent[GameManager.Instance.tracks.Length];

		for( int i=0; i<TrackComponents.Length; i++){
            TrackComponents[i] = new SingleRaceTrackComponent();
			TrackComponents[i].trackIndex = i;
            TrackComponents[i].init("SingleRaceModel");
			TrackComponents[i].laps = LapsPerTrack[i];
		}

        RaceRules.LapPerRace = _laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get { return TrackComponents[currentTrack]; }
    }

	public override int getTrackComponentSize()
    {
		return TrackComponents.Length;
    }

    /// <summary>
    /// Only ChinaF2P builds give 50 hard currency, and only for first place; checkScore adds the same
    /// amount.
    /// </summary>
    public override int getRaceHardPrize(int place)
    {
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            if (place == 1)
            {
                return 50;
            }
        }
		return 0;
    }
	
	public override int getRaceSoftPrize(int place){
        return RaceRules.Player.SmallPoints;
    }

    public override void loadLevel()
    {
        RaceRules.raceModel = this;
        RaceRules.LapPerRace = Laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;

        // A locked track does nothing: there is no model switch and no load.
        if (CurrentTrack.IsUnlocked)
        {
            // Takes the first enemy set whose DifficultyLevelIndex matches; a missing or empty set
            // falls back to the default enemies.
            var ef = EnemiesPerDificulty.FirstOrDefault(epd => epd.DifficultyLevelIndex == CurrentDiffIndex);

            if (ef != null && ef.Enemies != null && ef.Enemies.Length > 0)
            {
                GameManager.Instance.singlePlayer.Enemies = ef.Enemies;
            }
            else
            {
                GameManager.Instance.singlePlayer.RestoreEnemies();
            }

            GameManager.Instance.CurrentModel = this;
            GA.API.Design.NewEvent("Single Race Started", CurentTrackIndex); // design
            GameManager.Instance.load();
        }
    }

    public DifficultLevel CurrentDiffLevel
    {
        get { return GameManager.Instance.singlePlayer.diffLevels[CurrentDiffIndex]; }
    }

    /// <summary>
    /// Only WorldPaid builds use the player-chosen index; other builds use the fixed level for the
    /// current track. The setter always stores and saves the value and updates RaceRules.
    /// </summary>
    protected int CurrentDiffIndex {
        get
        {
            if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
            {
                return _currentDiffIndex;
            }

            return DifficultyLevelsPerTrack[currentTrack];
        }
        set 
        { 
            _currentDiffIndex = value; 
            RaceRules.DifficultLevel = CurrentDiffLevel; 

            PreferencesWrapper.savePropery("SingleRaceDiffIndex", value);
        }
    }

    /// <summary>
    /// Example: with 3 levels, index 2 wraps to 0.
    /// </summary>
    public void NextDiffLevel() {
        CurrentDiffIndex = (CurrentDiffIndex + 1) % GameManager.Instance.singlePlayer.diffLevels.Length;
    }

    /// <summary>
    /// Index 0 wraps to the last level.
    /// </summary>
    public void PrevDiffLevel() {
        int ind = CurrentDiffIndex - 1;

        if (ind < 0) {
            ind = GameManager.Instance.singlePlayer.diffLevels.Length - 1;
        }

        CurrentDiffIndex = ind;
    }

    /// <summary>
    /// Setting laps also updates RaceRules and saves the value.
    /// </summary>
    public int Laps {
        get { return _laps; }
        protected set { _laps = value; RaceRules.LapPerRace = value; PreferencesWrapper.savePropery("SingleRaceLaps", value); }
    }
    
	/// <summary>
	/// Cycles through 1..MaxLaps: with MaxLaps 5, 4 becomes 0 and is reset to 5, and 5 becomes 1.
	/// </summary>
	public void moreLaps()
    {
       	Laps = (Laps+1)% MaxLaps;
        if(_laps <= 0){
            Laps = MaxLaps;
        }
    }

    /// <summary>
    /// Counts down, and 1 wraps to MaxLaps.
    /// </summary>
    public void lessLaps()
    {
        Laps--;
        if (Laps <= 0)
        {
            Laps = MaxLaps;
        }
    }

	
	/// <summary>
	/// Extra 50 hard currency for a win in ChinaF2P builds, before the base scoring.
	/// </summary>
	public override void checkScore(){
        if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
        {
            if (RaceRules.Player.Stats.Place == 1)
            {
                GameManager.Instance.player.BigPoints += 50;
            }
        }
        // SetBestPlace runs after the base scoring, using the same final place.
        base.checkScore();
        SetBestPlace(RaceRules.Player.Stats.Place);


        GA.API.Design.NewEvent(string.Format("Place Obtained In Single Race {0} {1}", CurentTrackIndex, CurrentDiffLevel.name), RaceRules.Player.Stats.Place); // design
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier() {
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
    #endregion
	
	/// <summary>
	/// Enemy lineup that loadLevel uses when its index matches the current difficulty.
	/// </summary>
	[Serializable]
	public class SingleRaceEnemies {
		public int DifficultyLevelIndex;
		public RacerProfile[] Enemies;
	}
}
