/*
 * Base for challenge tracks. The subclass supplies an AChallengeRace through the constructor, and
 * checkScore records whether the player finished first, which awards three stars. The description
 * comes from the race itself, and league scoring does nothing.
 */
using System;
using UnityEngine;

/// <summary>
/// Base class for challange race mode.
/// </summary>
[Serializable]
public abstract class ChallengeTrackComponent : ATrackComponent
{
	public int laps = 3;
    private bool isPlayerWinner;

    public ChallengeTrackComponent(AChallengeRace raceRules)
    {
		this.raceRules = (ARace)raceRules;
		// The field initializer has already set laps to 3 when this runs, so a later change to
		// laps does not reach the race.
		this.raceRules.LapPerRace = laps;
    }
	
    /// <summary>
    /// Unlike the other modes, init only loads stars, because the race rules were set in the
    /// constructor.
    /// </summary>
    public override void init(string additionalName)
    {
		this.AdditionalName = String.Format("{0}{1}challengeRaceStars",GameManager.Instance.tracks[trackIndex].name,additionalName);
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
	}

    public override String Name()
    {
        return "Chalange";
    }

	public override string description()
	{
		return ((AChallengeRace)this.raceRules).Description;
	}

    public override string watermarkDescription()
    {
		return string.Empty;
    }

	public override void checkScore()
	{
        int place = this.RaceRules.Player.Stats.Place;

        if (place == 1)
        {
            IsPlayerWinner = true;
        }
        else
        {
            IsPlayerWinner = false;
        }
	}

	/// <summary>
	/// Unsupported in challenge mode
	/// </summary>
	public override void updateLeague(CupLeague league)
	{
	}
    public bool IsPlayerWinner
    {
        get
        {
            return isPlayerWinner;
        }

        set
        {
            // Setting true raises the stars to 3 and saves them. Setting false never lowers the
            // stored stars.
            isPlayerWinner = value;
            if (value && this.RaceStars != 3)
            {
                this.RaceStars = 3;
            }
        }
    }
}
