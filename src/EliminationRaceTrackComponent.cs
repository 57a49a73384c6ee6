/*
 * Elimination race track. init loads stars saved under an "eliminationRaceStars" key and creates
 * an EliminationRace. checkScore marks a win in single-player progress and raises the stars.
 * updateLeague gives each ship points by place, and walkover moves the player to last before doing
 * the same.
 */
using System;
using UnityEngine;

[Serializable]
public class EliminationRaceTrackComponent : ATrackComponent
{
    private int eliminationRaceStars;
	
	public EliminationRaceTrackComponent() 
	{
	}
	
	public int laps = 3;

    
    public override void init(string additionalName)
    {
        this.AdditionalName = String.Format("{0}{1}eliminationRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        this.raceRules = new EliminationRace();
    }

    public override String Name()
    {
        return "eliminationRace";
    }

	public override string description()
	{
		return "eliminationDescription";
	}

    public override string watermarkDescription()
    {
        return "eliminationRaceWatermarkDescription";
    }
	
	public override void checkScore()
	{
		int place = this.RaceRules.Player.Stats.Place;
		
		if(place == 1)
		{
			// First place also reports the track as won before setting three stars.
			GameManager.Instance.singlePlayer.PlayerWonTrack(trackIndex);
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
		foreach(Ship ship in this.RaceRules.Ships)
		{
			foreach(LeagueProfile profile in league.Scoreboard)
			{
				if(ship.name == profile.getProfileName())
				{
					// Places 1 to 5 map to 10, 7, 3, 1 and 0 points. Example: 4th place adds 1.
					profile.LeaguePoints += ship.Stats.Place >= 1 ? ATrackComponent.SCORES[ship.Stats.Place - 1] : 0;
				}
			}
		}
	}
	
	public override void walkover(CupLeague league)
	{
		int playerIndex = 0;
		
		for (int i = 0, stop = this.RaceRules.Ships.Length; i < stop; i++)
		{
			if (this.RaceRules.Ships[i] == this.RaceRules.Player) 
			{
				playerIndex = this.RaceRules.Ships[i].Stats.Place;
				// The player takes the last place, which equals the ship count.
				this.RaceRules.Ships[i].Stats.Place = this.RaceRules.Ships.Length;
			}
		}
		
		for (int i = 0, stop = this.RaceRules.Ships.Length; i < stop; i++)
		{
			if (this.RaceRules.Ships[i].Stats.Place == this.RaceRules.Ships.Length && this.RaceRules.Ships[i] != this.RaceRules.Player)
			{
				// The ship that was last receives the player's old place, so the places stay
				// unique.
				this.RaceRules.Ships[i].Stats.Place = playerIndex;
			}
		}
		this.updateLeague(league);
	}
}
