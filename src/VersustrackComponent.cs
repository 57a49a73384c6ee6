/*
 * Sets up a one-on-one race against a fixed enemy and keeps whether the player tried and won it in
 * saved preferences, under keys built from the track name. init loads the saved state and builds
 * the race; the property setters save each change at once.
 */
using System;
using System.Linq;

[Serializable]
public class VersusTrackComponent : ATrackComponent
{
    public RacerProfile  Enemy;
    public int laps = 3;
    public DifficultLevel  diffLevel;

    public CupModel.CupDifficultyLevel[] DifficultyLevelsForGameType;

    private bool isPlayerWinner;
    private bool isPlayerTriedVersus;

    public override void init(string additionalName)
    {
        // With track name TrackA and additionalName X the key is TrackAXisPassed; the flag keys
        // append isPlayerTriedVersus or isPlayerWinner to it.
        AdditionalName = string.Format("{0}{1}isPassed", GameManager.Instance.tracks[this.trackIndex].name, additionalName);
        this.raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        // Difficulty comes from the first entry matching the current deploy type, falling back to
        // diffLevel when none matches.
        this.raceRules = new VersusRace(
            this.laps, 
            (DifficultyLevelsForGameType.Any(level => level.DifficultyForType == GameManager.Instance.GameDeployType))
                ? DifficultyLevelsForGameType.First(level => level.DifficultyForType == GameManager.Instance.GameDeployType).DifficultyLevel : diffLevel, this.Enemy);

        this.isPlayerTriedVersus = PreferencesWrapper.loadBoolPropery(String.Format("{0}isPlayerTriedVersus", this.AdditionalName));
        this.isPlayerWinner = PreferencesWrapper.loadBoolPropery(String.Format("{0}isPlayerWinner", this.AdditionalName));
    }

    public override string Name()
    {
        return "Versus Race";
    }


    public override string description()
    {
        return "versusDescription";
    }

    public override string watermarkDescription()
    {
        return "versusWatermarkDescription";
    }

    /// <summary>
    /// Any place other than first saves a loss; both setters persist immediately.
    /// </summary>
    public override void checkScore()
    {
        this.IsPlayerTriedVersus = true;
        int place = this.RaceRules.Player.Stats.Place;
        if (place == 1)
        {
            this.IsPlayerWinner = true;
        }
        else
        {
            this.IsPlayerWinner = false;
        }
    }

    
    public override void updateLeague(CupLeague league)
    {
        
    }
    
    /// <summary>
    /// A walkover counts as tried but not won.
    /// </summary>
    public override void walkover(CupLeague league)
    {
        this.IsPlayerWinner = false;
        this.IsPlayerTriedVersus = true;
    }

    public bool IsPlayerWinner
    {
        get
        {
            return this.isPlayerWinner;
        }
        set
        {
            this.isPlayerWinner = value;
            PreferencesWrapper.savePropery(String.Format("{0}isPlayerWinner", AdditionalName), value);
            // A win raises stars to 3; a loss leaves the saved star count as it is.
            if (value && this.RaceStars != 3)
            {
                this.RaceStars = 3;
            }
        }
    }

    public bool IsPlayerTriedVersus
    {
        get
        {
            return this.isPlayerTriedVersus;
        }
        set
        {
            this.isPlayerTriedVersus = value;
            PreferencesWrapper.savePropery(String.Format("{0}isPlayerTriedVersus", this.AdditionalName), value);
        }
    }
}
