/*
 * Sets up the single-player models with a local data saver and holds the enemy roster and AI
 * tuning values. init prepares every race model, replaces debugModel with a new instance and
 * points Enemies back at the serialized roster. PlayerWonTrack updates an achievement counter
 * based on star records.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SingleplayerMode : AMode
{
	[Serializable]
	public class AiSpeedModifier
	{
		public float AiDistanceSpeedModifier;
		public float AiBehindTriggerDistance;
		public float AiAheadTriggerDistance;
		public float AiCloseTriggerDistance;
	}

	[Serializable]
	public class AiSpeedModifierWithFallback : AiSpeedModifier
	{
		public bool Override;
	}

	#region Models
	public AiSpeedModifier AiModifier;

	public DifficultLevel[] diffLevels;
	public SingleRaceModel singleRaceModel;
	public DestructionRaceModel destructionRaceModel;
    public EliminationRaceModel eliminationRaceModel;
	public TimeTrialModel timeTrialModel;
	public CareerModel career;
	public DebugModel debugModel;
	public PlayerShip debugPlayer;
	public bool RunInDemo;
	public DemoModel DemoModel;
	public TutorialModel tutorialModel;
	public RacerProfile[] enemies;

	/// <summary>
	/// Runtime roster hidden from the inspector. RestoreEnemies assigns the serialized array
	/// reference, so both fields share one array.
	/// </summary>
	[HideInInspector]
	public RacerProfile[] Enemies;
	
	public void RestoreEnemies()
	{
		Enemies = enemies;
	}
	#endregion

	public override void init()
	{
		saver = new LocalDataSaver();
        singleRaceModel.init();
        destructionRaceModel.init();
		eliminationRaceModel.init();
        timeTrialModel.init();
        career.init();
        debugModel = new DebugModel();
		debugModel.init();
		
        tutorialModel.init();
		
        DemoModel.init();

		RestoreEnemies();
	}
	
	public void PlayerWonTrack( int trackIndex )
	{
		// Counts a scored race only while none of the four modes has 3 stars on this track; once
		// any has, nothing is added. Each model needs an entry at trackIndex.
		if (singleRaceModel.TrackComponents[trackIndex].RaceStars != 3 &&
        	destructionRaceModel.TrackComponents[trackIndex].RaceStars != 3 &&
			eliminationRaceModel.TrackComponents[trackIndex].RaceStars != 3 &&
        	timeTrialModel.trackComponents[trackIndex].RaceStars != 3)
		{
			GameManager.Instance.AchievementManager.FirstDuty.RacesScored ++;
			return;
		}
	}
}
