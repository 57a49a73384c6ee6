/*
 * Elimination race mode, set up the same way as the destruction mode but with its own preference
 * keys. It keeps a component per track, a saved lap count and a saved difficulty index; loadLevel
 * applies them to RaceRules, chooses enemies and starts the race only on unlocked tracks.
 * checkScore stores the best place and sends it to analytics with the track and difficulty.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class EliminationRaceModel : AModeModel
{
    [HideInInspector]
    public EliminationRaceTrackComponent[] TrackComponents;

    /// <summary>
    /// Lookup table from difficulty index to enemy roster; only the first match is used.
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
    /// Read in place of the saved difficulty whenever the build is not WorldPaid.
    /// </summary>
    public int[] DifficultyLevelsPerTrack;

    public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

    private int _laps = 3;
    public int MaxLaps = 5;

    public override void init()
    {
        // Reads the saved laps and difficulty into the fields directly, keeping the field values
        // as defaults when nothing is saved.
        _laps = PreferencesWrapper.loadIntPropery("EliminationRaceLaps", _laps);
        _currentDiffIndex = PreferencesWrapper.loadIntPropery("EliminationRaceDiffIndex", _currentDiffIndex);
        TrackComponents = new EliminationRaceTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < TrackComponents.Length; i++)
        {
            TrackComponents[i] = new EliminationRaceTrackComponent();
            TrackComponents[i].trackIndex = i;
            TrackComponents[i].init("EliminationRaceModel");
            // Each track needs a LapsPerTrack entry, or this index is out of range. The lap count
            // passed to RaceRules comes from _laps instead.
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
        // Reapplied each time a race is loaded so RaceRules matches the current track's
        // difficulty.
        RaceRules.LapPerRace = Laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;

        // On a locked track nothing else happens: enemies, current model and the load stay
        // unchanged.
        if (CurrentTrack.IsUnlocked)
        {
            var enemies = EnemiesPerDificulty.FirstOrDefault(epd => epd.DifficultyLevelIndex == CurrentDiffIndex);
            // An entry with a null or empty roster counts as no match, and the default enemies are
            // restored.
            if (enemies != null && enemies.Enemies != null && enemies.Enemies.Length > 0)
                GameManager.Instance.singlePlayer.Enemies = enemies.Enemies;
            else
                GameManager.Instance.singlePlayer.RestoreEnemies();

            GameManager.Instance.CurrentModel = this;
            GA.API.Design.NewEvent("Elimination Race Started", CurentTrackIndex);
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
            // Outside WorldPaid the difficulty comes from the current track's entry, so the index
            // changes when the track does.
            return DifficultyLevelsPerTrack[currentTrack];
        }
        set
        {
            _currentDiffIndex = value;
            // The setter keeps RaceRules in step with the new difficulty and persists it.
            RaceRules.DifficultLevel = CurrentDiffLevel;
            PreferencesWrapper.savePropery("EliminationRaceDiffIndex", value);
        }
    }

    public void NextDiffLevel()
    {
        // Moves to the next difficulty and wraps past the end; e.g. with 4 levels, 3 becomes 0.
        CurrentDiffIndex = (CurrentDiffIndex + 1) % GameManager.Instance.singlePlayer.diffLevels.Length;
    }

    public void PrevDiffLevel()
    {
        // Moves to the previous difficulty; below 0 it wraps to the last.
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
            PreferencesWrapper.savePropery("EliminationRaceLaps", value);
        }
    }

    public void moreLaps()
    {
        // The modulo can give 0, which is replaced by MaxLaps, so the count cycles 1, 2, ...,
        // MaxLaps, 1.
        Laps = (Laps + 1) % MaxLaps;
        if (_laps <= 0) Laps = MaxLaps;
    }

    public void lessLaps()
    {
        Laps--;
        // Counting down from 1 reaches 0, which is replaced by MaxLaps.
        if (Laps <= 0) Laps = MaxLaps;
    }

    public override void checkScore()
    {
        base.checkScore();
        // Stores the best place after the base scoring, then reports it with the track index and
        // difficulty name.
        SetBestPlace(RaceRules.Player.Stats.Place);        
        GA.API.Design.NewEvent(string.Format("Place Obtained In Elimination Race {0} {1}", CurentTrackIndex, CurrentDiffLevel.name),
            RaceRules.Player.Stats.Place);
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // Falls back to the shared single-player AI modifier unless this mode's modifier overrides
        // it.
        return AiSpeedModifier.Override ? AiSpeedModifier : GameManager.Instance.singlePlayer.AiModifier;
    }
}
