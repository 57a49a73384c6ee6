/*
 * Runs a bet race on one track. init builds a per-track key, loads the saved stars and creates a
 * BetRace with the lap count. After the race, checkScore pays a prize by place from the current
 * BetRaceModel's difficulty level and raises the stored stars. updateLeague turns every ship's
 * place into league points, and walkover moves the player to last place before scoring the league.
 */
using System;
using UnityEngine;

[Serializable]
public class BetRaceTrackComponent : ATrackComponent
{
	public BetRaceTrackComponent() 
	{
	}
	
	public int laps = 3;

    
    public override void init(string additionalName)
    {
        // Key example: track name "Canyon" with additionalName "Cup1" gives
        // "CanyonCup1BetRaceStars".
        this.AdditionalName = String.Format("{0}{1}BetRaceStars", GameManager.Instance.tracks[trackIndex].name,additionalName);
        // Loaded into the field, not through RaceStars, so reading the value does not save it
        // again.
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        this.raceRules = new BetRace(laps, new DifficultLevel());
    }

    public override String Name()
    {
        return "betMode";
    }

	public override string description()
	{
        return "betRaceDescription";
	}

    public override string watermarkDescription()
    {
        return "betRaceWatermarkDescription";
    }
	
	public override void checkScore()
	{
		int place = this.RaceRules.Player.Stats.Place;

		int winnings = 0;
		// Only places 1 to 3 pay. The current model must be a BetRaceModel, because the as-cast
		// yields null otherwise.
		switch(place)
		{
            case 1:
                winnings += (GameManager.Instance.CurrentModel as BetRaceModel).DificultyLevel.FirstPrize;
                break;
            case 2:
                winnings += (GameManager.Instance.CurrentModel as BetRaceModel).DificultyLevel.SecondPrize;
                break;
            case 3:
                winnings += (GameManager.Instance.CurrentModel as BetRaceModel).DificultyLevel.ThirdPrize;
                break;
            default:
				break;
		}
		
		if(0 < winnings) {
			LeaderboardManager.AddScore(winnings);
		}
		
		// Runs for every place and adds zero when nothing was won.
		GameManager.Instance.player.SmallPoints += winnings;
        
		// Stars are only ever raised: place 2 leaves a stored 3, and place 3 writes 1 only over 0.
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
		foreach(Ship ship in this.RaceRules.Ships)
		{
			foreach(LeagueProfile profile in league.Scoreboard)
			{
				if(ship.name == profile.getProfileName())
				{
					// Places 1 to 5 map to 10, 7, 3, 1 and 0 points, and a place of 0 or below
					// earns nothing. Example: the ship whose name matches a profile finishes 2nd
					// and that profile gains 7.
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
				// Example with five ships: a player in 2nd is moved to place 5 here, and
				// playerIndex keeps the 2 for the swap below.
				this.RaceRules.Ships[i].Stats.Place = this.RaceRules.Ships.Length;
			}
		}
		
		// The ship that already held last place takes the value playerIndex, the player's old
		// place.
		for (int i = 0, stop = this.RaceRules.Ships.Length; i < stop; i++)
		{
			if (this.RaceRules.Ships[i].Stats.Place == this.RaceRules.Ships.Length && this.RaceRules.Ships[i] != this.RaceRules.Player)
			{
				this.RaceRules.Ships[i].Stats.Place = playerIndex;
			}
		}
		this.updateLeague(league);
	}
}
