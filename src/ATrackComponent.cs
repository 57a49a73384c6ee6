using System;
using UnityEngine;

/// <summary>
/// Abstract base class for all tracks in cup gameplay
/// </summary>
public abstract class ATrackComponent
{
    [Serializable]
    public class StartRaceNitroSpeedup
    {
        public int EnemyIndex;
        public float NitroSpeedUpTime;
    }
	
	public StartRaceNitroSpeedup[] EnemyStartNitroSettings;
	
    public int trackIndex;
    protected ARace raceRules;
    protected int raceStars = 0;
    protected string additionalName;

    /// <summary>
    /// Every write is persisted under AdditionalName, so AdditionalName must be set before the
    /// setter runs.
    /// </summary>
    public int RaceStars
	{
		get { return raceStars; }
		protected set 
		{ 
			raceStars = value; 
			PreferencesWrapper.savePropery(this.AdditionalName,value);
		}
	}
	
	public string AdditionalName
	{
		get { return additionalName; }
		set { additionalName = value; }
	}

	public ARace RaceRules
	{
		get { return raceRules; }
	}
	
	/// <summary>
	/// League points by finishing place: index 0 is first place. Only five entries, so a place
	/// above 5 would index past the end.
	/// </summary>
	protected static int[] SCORES = new int[] { 10, 7, 3, 1, 0 };
	
	/// <summary>
	/// Sets AdditionalName and loads stored stars before creating raceRules; modes that skip the
	/// name never persist stars.
	/// </summary>
	public abstract void init(string additionalName);
	
	/// <summary>
	/// Description of track
	/// </summary>
	public abstract string description();
	
	public abstract string watermarkDescription();

	/// <summary>
	/// Check Score and update Max Stars
	/// </summary>
    public abstract void checkScore();

	/// <summary>
	/// Update player stats in Cup Tournament
	/// </summary>
    public abstract void updateLeague(CupLeague league);

	/// <summary>
	/// What happened if player rage quited
	/// </summary>
    public abstract void walkover(CupLeague league);

	/// <summary>
	/// Returns a display key or label for the mode, not the track name.
	/// </summary>
	public abstract String Name();

}
