/*
 * Single race track that keeps four records besides per-track stars: best total time, the ship
 * used for it, best place and number of wins. Each record is saved when it is assigned through its
 * property setter. init creates a SingleRace with the lap count and, only when GameDeployType is
 * 0, builds the record keys and loads them. checkScore updates the records under the same
 * condition, so the keys are used only once they are built. League scoring and walkover follow the
 * place-based scheme of the other race modes.
 */
using System;
using UnityEngine;

[Serializable]
public class SingleRaceTrackComponent : ATrackComponent
{
    private float bestTotalTime;
    private int bestPlace;
    private int shipUsed;
    private int totalWinnings;

    /// <summary>
    /// These keys stay null unless init ran with GameDeployType 0.
    /// </summary>
    private string shipUsedKey;
    private string bestTimeKey;
    private string bestPlaceKey;
    private string totalWinningsKey;

	public SingleRaceTrackComponent() 
	{
	}
	
	public int laps = 3;

	public float BestTotalTime
	{
		get { return bestTotalTime; }
		protected set 
		{ 
            bestTotalTime = value;
            // Each assignment saves at once under bestTimeKey, which must already be built by
            // init.
            PreferencesWrapper.savePropery(this.bestTimeKey, bestTotalTime);
		}
	}

	public int BestPlace
	{
		get { return bestPlace; }
		protected set 
		{ 
            bestPlace = value;
            PreferencesWrapper.savePropery(this.bestPlaceKey, bestPlace);
		}
	}

	public int ShipUsed
	{
		get { return shipUsed; }
		protected set 
		{ 
            shipUsed = value;
            PreferencesWrapper.savePropery(this.shipUsedKey, shipUsed);
		}
	}

    public int TotalWinnings
    {
        get { return totalWinnings; }
        protected set
        {
            totalWinnings = value;
            PreferencesWrapper.savePropery(this.totalWinningsKey, totalWinnings);
        }
    }
    
    public override void init(string additionalName)
    {
        this.AdditionalName = String.Format("{0}{1}singleRaceStars",GameManager.Instance.tracks[trackIndex].name,additionalName);
        // Loaded into the field, not through RaceStars, so loading does not save the value again.
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        this.raceRules = new SingleRace(laps, new DifficultLevel());

        // Defaults mark missing records: time 0 and ship -1 mean none, and best place 5 lets any
        // finish from 1 to 4 improve it.
        if ((int)GameManager.Instance.GameDeployType == 0)
        {
            bestTimeKey = String.Format("{0}{1}bestTotalTimeSimple", GameManager.Instance.tracks[trackIndex].name,additionalName);
            bestTotalTime = PreferencesWrapper.loadFloatPropery(bestTimeKey, 0f);

            shipUsedKey = String.Format("{0}{1}shipUsedSimple", GameManager.Instance.tracks[trackIndex].name,additionalName);
            shipUsed = PreferencesWrapper.loadIntPropery(shipUsedKey, -1);

            bestPlaceKey = String.Format("{0}{1}bestPlaceSimple", GameManager.Instance.tracks[trackIndex].name,additionalName);
            bestPlace = PreferencesWrapper.loadIntPropery(bestPlaceKey, 5);

            totalWinningsKey = String.Format("{0}{1}totalWinningsSimple", GameManager.Instance.tracks[trackIndex].name,additionalName);
            totalWinnings = PreferencesWrapper.loadIntPropery(totalWinningsKey);
        }
    }

    public override String Name()
    {
        return "singleRace";
    }

	public override string description()
	{
		return "singleRaceDescription";
	}

    public override string watermarkDescription()
    {
        return "singleRaceWatermarkDescription";
    }

	public override void checkScore()
	{
		int place = this.RaceRules.Player.Stats.Place;
		
		if(place == 1)
		{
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
		
		if((int)GameManager.Instance.GameDeployType == 0)
		{
		    // Lower place numbers are better. Example: stored 5 and place 3 gives a new best of 3.
		    if(this.BestPlace > place)
		    {
				this.BestPlace = place;
			}
			
			if(place == 1)
			{
				// Counts first places only, and the setter saves the new total.
				this.TotalWinnings += 1;
			}
			
			// A time of 0 or a ship of -1 means no record yet, so the first finish is stored
			// whatever its time.
			if(0.0f == this.BestTotalTime || this.ShipUsed == -1)
			{
				this.BestTotalTime = this.RaceRules.Player.Stats.TotalTime;
				this.ShipUsed = GameManager.Instance.player.CurrentIndex;
			}
			else if(this.BestTotalTime > this.RaceRules.Player.Stats.TotalTime)
			{
				// Example: a stored 95.2 seconds and a new total of 90.1 replace the time together
				// with the player's current ship index.
				this.BestTotalTime = this.RaceRules.Player.Stats.TotalTime;
				this.ShipUsed = GameManager.Instance.player.CurrentIndex;
			}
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
					// adds nothing.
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
				// The player is forced to last, and the second loop gives the former last ship the
				// player's old place.
				this.RaceRules.Ships[i].Stats.Place = this.RaceRules.Ships.Length;
			}
		}
		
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
