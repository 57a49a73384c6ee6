/*
 * Demo track that loads stars saved under a "demoRaceStars" key and creates a DemoRace. checkScore
 * raises the stored stars by finishing place, and the league and walkover hooks are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class DemoRaceTrackComponent : ATrackComponent
{
	public DemoRaceTrackComponent() 
	{
	}
	
	public int laps = 3;
    
    public override void init(string additionalName)
    {
        this.AdditionalName = String.Format("{0}{1}demoRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        this.raceRules = new DemoRace();
    }

	public override String Name()
	{
		return "Demo";
	}
	
	public override string description()
	{
		return "be the fastest";
	}

    public override string watermarkDescription()
    {
        return string.Empty;
    }

	public override void checkScore()
	{
		// Stars only rise: 1st gives 3, 2nd gives 2 unless 3 is stored, and 3rd gives 1 only over
		// 0.
		int place = this.RaceRules.Player.Stats.Place;
		
		if(place == 1)
		{
			this.RaceStars = 3;
		}
		else if(place == 2 && this.RaceStars != 3)
		{
			this.RaceStars = 2;
		}
		else if(place == 3 && this.RaceStars == 0)
		{
			this.RaceStars = 1;
		}
	}

	public override void updateLeague(CupLeague league)
	{
	}

	public override void walkover(CupLeague league)
	{
	}
}
