/*
 * Time trial track that scores the player against three time thresholds instead of opponents. init
 * loads the stars plus best lap and best total times under per-track keys, and creates a TimeRace
 * with the lap count. checkScore updates those bests, stores this run's stars in tempStar and
 * raises the saved stars. updateLeague reads tempStar to place the player among shuffled league
 * profiles, so it must run after checkScore. walkover puts the player last instead.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class TimeTrialTrackComponent : ATrackComponent
{
    private int timeRaceStars;
    private int tempStar;
    private float _bestTotalTime;
    private float _bestLapTime;
    private string _bestLapTimeKey;
    private string _bestTotalTimeKey;

	public TimeTrialTrackComponent() 
	{
	}
	
	public int laps = 3;
	
	public float bronzeTime;
	public float silverTime;
	public float goldTime;
	
	public float BestTotalTime
	{
		get { return _bestTotalTime; }
		protected set 
		{ 
			_bestTotalTime = value;
			PreferencesWrapper.savePropery(this._bestTotalTimeKey,_bestTotalTime);
		}
	}
	
	public float BestLapTime
	{
		get { return _bestLapTime; }
		protected set 
		{ 
			_bestLapTime = value;
			PreferencesWrapper.savePropery(this._bestLapTimeKey,_bestLapTime);
		}
	}
    
    public override void init(string additionalName)
    {
        this.AdditionalName = String.Format("{0}{1}timeRaceStars",GameManager.Instance.tracks[trackIndex].name,additionalName);
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
		_bestLapTimeKey = String.Format("{0}{1}bestLapTime", GameManager.Instance.tracks[trackIndex].name,additionalName);
		_bestTotalTimeKey = String.Format("{0}{1}bestTotalTime", GameManager.Instance.tracks[trackIndex].name,additionalName);
		// Fields are set directly, so loading does not save the values again.
		_bestTotalTime = PreferencesWrapper.loadFloatPropery(_bestTotalTimeKey);
		_bestLapTime = PreferencesWrapper.loadFloatPropery(_bestLapTimeKey);
        this.raceRules = new TimeRace(laps);
    }

    public override String Name()
    {
        return "timeTrialRace";
    }

	public override string description()
	{
        return "timeTrialDescription";
	}

    public override string watermarkDescription()
    {
        return "timeTrialWatermarkDescription";
    }
	
	public override void checkScore()
	{
		float time = this.RaceRules.Player.Stats.TotalTime;
		
		// 0 stands for no saved time, so the first run is stored as it is and later runs keep the
		// minimum. Example: saved 61.0 and a lap of 58.4 gives 58.4.
		if(0.0f == BestLapTime)
		{
			BestLapTime = ((TimeRace)this.raceRules).BestLapTime;
		}
		else
		{
			BestLapTime = Mathf.Min(BestLapTime,((TimeRace)this.raceRules).BestLapTime);
		}
		
		if(0.0f == BestTotalTime)
		{
			BestTotalTime = this.RaceRules.Player.Stats.TotalTime;
		}
		else
		{
			BestTotalTime = Mathf.Min(BestTotalTime,this.RaceRules.Player.Stats.TotalTime);
		}
		
		// Thresholds are strict and checked gold first; a time at or above bronzeTime leaves
		// tempStar at zero.
		this.tempStar = 0;
		if(time < goldTime)
		{
			GameManager.Instance.singlePlayer.PlayerWonTrack(trackIndex);
			this.tempStar = 3;
		}
		else if(time < silverTime)
		{
			this.tempStar = 2;
		}
		else if(time < bronzeTime)
		{
			this.tempStar = 1;
		}
		
		// Example with gold 60, silver 70 and bronze 80: a 65-second run gives tempStar 2, which
		// replaces a stored 1 but not a stored 3.
		if(this.RaceStars < this.tempStar)
		{
			this.RaceStars = this.tempStar;
		}
	}
	
	public override void updateLeague(CupLeague league)
	{
		// Random.Range with int bounds excludes the upper bound, so each profile gets a random key
		// from 1 to Count-1. The stable sort keeps equal keys in their old order.
		var randomList = league.Scoreboard.OrderBy(lp => UnityEngine.Random.Range(1, league.Scoreboard.Count)).ToList();
		// First throws when no profile name equals the player's name.
		var playerProfile = randomList.First(lp => lp.getProfileName().Equals(GameManager.Instance.player.name));
		randomList.Remove(playerProfile);
        // Three stars put the player at index 0, two at 1 and one at 2. No stars give index 3 or
        // 4, because the int Range excludes 5.
        int index = tempStar >= 1 && tempStar <= 3 ? 3 - tempStar : UnityEngine.Random.Range(3, 5);
        randomList.Insert(index, playerProfile);

        for (int i = 0, stop = randomList.Count; i < stop; i++)
        {
            var profile = randomList[i];
            // Points follow list position through SCORES, so index 0 earns 10 and index 4 earns 0.
            profile.LeaguePoints += ATrackComponent.SCORES[i];
        }
	}
	
	public override void walkover(CupLeague league)
	{
		var randomList = league.Scoreboard.OrderBy(lp => UnityEngine.Random.Range(1, league.Scoreboard.Count)).ToList();
		var playerProfile = randomList.First(lp => lp.getProfileName().Equals(GameManager.Instance.player.name));
		randomList.Remove(playerProfile);
		// Appended at the end, the player gets the points of the last position.
		randomList.Add(playerProfile);
		for(int i =0, stop = randomList.Count;i<stop;i++)
		{
			var profile = randomList[i];
			profile.LeaguePoints += ATrackComponent.SCORES[i];
		}
	}

	/// <summary>
	/// Read-only access to the lap count that init passes to TimeRace.
	/// </summary>
	public int Laps
	{
		get { return laps; }
	}
}
