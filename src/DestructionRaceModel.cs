/*
 * Destruction race mode: one component per track, with a saved lap count and difficulty index that
 * the player can step through. loadLevel copies laps and difficulty into RaceRules, picks the
 * enemy set for the difficulty and loads the race if its track is unlocked. checkScore records the
 * best place and reports the result to analytics.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class DestructionRaceModel : AModeModel
{
    [HideInInspector]
    public DestructionRaceTrackComponent[] TrackComponents;

    /// <summary>
    /// Enemy sets keyed by difficulty index; loadLevel uses the first set whose index matches.
    /// </summary>
    public SingleRaceEnemies[] EnemiesPerDificulty;
    [Serializable]
    public class SingleRaceEnemies
    {
        public int DifficultyLevelIndex;
        public RacerProfile[] Enemies;
    }

    private int _currentDiffIndex;
    public int[] LapsPerTrack;
    /// <summary>
    /// Per-track difficulty indexes, used instead of the saved choice outside WorldPaid builds.
    /// </summary>
    public int[] DifficultyLevelsPerTrack;

    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

    private int _laps = 3;
    public int MaxLaps = 5;

    public override void init()
    {
        // Saved values are loaded straight into the fields, so loading does not write them back;
        // the current field values act as defaults.
        _laps = PreferencesWrapper.loadIntPropery("DestructionRaceLaps", _laps);
        _currentDiffIndex = PreferencesWrapper.loadIntPropery("DestructionRaceDiffIndex", _currentDiffIndex);
        TrackComponents = new DestructionRaceTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < TrackComponents.Length; i++)
        {
            TrackComponents[i] = new DestructionRaceTrackComponent();
            TrackComponents[i].trackIndex = i;
            TrackComponents[i].init("DestructionRaceModel");
            // LapsPerTrack needs at least one entry per track, or this throws
            // IndexOutOfRangeException. These per-component laps are separate from the RaceRules
            // lap count set below.
            TrackComponents[i].laps = LapsPerTrack[i];
        }
        RaceRules.LapPerRace = _laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            return TrackComponents[currentTrack];
        }
    }

    public override int getTrackComponentSize()
    {
        return TrackComponents.Length;
    }

    public override void loadLevel()
    {
        // Laps and difficulty are applied again just before loading, since the track or the
        // deploy-type difficulty may have changed since init.
        RaceRules.LapPerRace = Laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;

        if (CurrentTrack.IsUnlocked)
        {
            var enemies = EnemiesPerDificulty.FirstOrDefault(epd => epd.DifficultyLevelIndex == CurrentDiffIndex);
            // If no set matches, or it is empty, the default single-player enemies are restored.
            if (enemies != null && enemies.Enemies != null && enemies.Enemies.Length > 0)
                GameManager.Instance.singlePlayer.Enemies = enemies.Enemies;
            else
                GameManager.Instance.singlePlayer.RestoreEnemies();

            GameManager.Instance.CurrentModel = this;
            GA.API.Design.NewEvent("Destruction Race Started", CurentTrackIndex);
            GameManager.Instance.load();
        }
    }

    public DifficultLevel CurrentDiffLevel
    {
        get
        {
            return GameManager.Instance.singlePlayer.diffLevels[CurrentDiffIndex];
        }
    }

    protected int CurrentDiffIndex
    {
        get
        {
            if (GameManager.Instance.GameDeployType == GameType.WorldPaid)
                return _currentDiffIndex;
            // Outside WorldPaid builds, difficulty follows the current track and the saved index
            // is not read.
            return DifficultyLevelsPerTrack[currentTrack];
        }
        set
        {
            _currentDiffIndex = value;
            // Setting the index also updates RaceRules and saves the new value.
            RaceRules.DifficultLevel = CurrentDiffLevel;
            PreferencesWrapper.savePropery("DestructionRaceDiffIndex", value);
        }
    }

    public void NextDiffLevel()
    {
        // Wraps forward through the difficulty list, starting from whatever the getter returns for
        // this deploy type: with 3 levels, 2 goes to 0.
        CurrentDiffIndex = (CurrentDiffIndex + 1) % GameManager.Instance.singlePlayer.diffLevels.Length;
    }

    public void PrevDiffLevel()
    {
        // Wraps backward: from 0 it goes to the last difficulty.
        int newValue = CurrentDiffIndex - 1;
        if (newValue < 0)
        {
            newValue = GameManager.Instance.singlePlayer.diffLevels.Length - 1;
        }
        CurrentDiffIndex = newValue;
    }

    public int Laps
    {
        get
        {
            return _laps;
        }
        protected set
        {
            _laps = value;
            RaceRules.LapPerRace = value;
            PreferencesWrapper.savePropery("DestructionRaceLaps", value);
        }
    }

    public void moreLaps()
    {
        // Steps within 1..MaxLaps: with MaxLaps 5, 3 becomes 4, 4 becomes 0 and then 5, and 5
        // becomes 1.
        Laps = (Laps + 1) % MaxLaps;
        if (_laps <= 0) Laps = MaxLaps;
    }

    public void lessLaps()
    {
        // Going below 1 wraps to MaxLaps, so 1 becomes 5.
        Laps--;
        if (Laps <= 0) Laps = MaxLaps;
    }

    public override void checkScore()
    {
        base.checkScore();
        // Uses the place the player finished in after the base scoring runs.
        SetBestPlace(RaceRules.Player.Stats.Place);        
        GA.API.Design.NewEvent(string.Format("Place Obtained In Destruction Race {0} {1}", CurentTrackIndex, CurrentDiffLevel.name),
            RaceRules.Player.Stats.Place);
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // The mode's own modifier wins when it overrides; otherwise the single-player default
        // applies.
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
}
