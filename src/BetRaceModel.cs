/*
 * Runs a bet race: one track component per GameManager track, plus a saved difficulty index that
 * picks both the race difficulty and a bet tier with prizes and enemies. Loading is asynchronous:
 * loadLevel asks the bet server for player names, and the reply handler renames the tier's
 * enemies, registers the model, raises RaceStartingEvent and loads the level. init must run before
 * the difficulty setter or any track lookup, because both read RaceRules through trackComponents.
 */
using System;
using UnityEngine;

[Serializable]
public class BetRaceModel : AModeModel
{
	/// <summary>
	/// The lap count is applied to the race rules in init and again on every name reply.
	/// </summary>
	private int laps = 3;

	public int maxLaps = 5;

	public BetRaceModel.BetRaceDifficultyLevel[] DificultyLevels;

	[HideInInspector]
	public BetRaceTrackComponent[] trackComponents;

	public ATrackComponent.StartRaceNitroSpeedup[] Speedups = new ATrackComponent.StartRaceNitroSpeedup[10];

	/// <summary>
	/// Stays at 1 until init loads the saved value.
	/// </summary>
	private int currentDiffIndex = 1;

	public DifficultLevel CurrentDiffLevel
	{
		get
		{
			return GameManager.Instance.singlePlayer.diffLevels[this.CurrentDiffIndex];
		}
	}

	public BetRaceModel.BetRaceDifficultyLevel DificultyLevel
	{
		get
		{
			return this.DificultyLevels[this.CurrentDiffIndex];
		}
	}

	public int CurrentDiffIndex
	{
		get
		{
			return this.currentDiffIndex;
		}
		// Wraps by the tier count: with 3 tiers, a value of 4 stores 1. It then pushes the
		// matching difficulty into the current race rules and saves it. CurrentDiffLevel uses the
		// same index into singlePlayer.diffLevels, so both arrays need at least as many entries.
		set
		{
			this.currentDiffIndex = value % this.DificultyLevels.Length;
			this.RaceRules.DifficultLevel = this.CurrentDiffLevel;
			PreferencesWrapper.savePropery("BetRaceDiffIndex", this.currentDiffIndex);
		}
	}

	public event EventHandler RaceStartingEvent;

	protected virtual void OnRaceStartingEvent(EventArgs e)
	{
		EventHandler raceStartingEvent = this.RaceStartingEvent;
		if (raceStartingEvent != null)
		{
			raceStartingEvent(this, e);
		}
	}

	public override void init()
	{
		// The saved index is written straight to the field, so it is neither wrapped nor saved
		// again here.
		this.currentDiffIndex = PreferencesWrapper.loadIntPropery("BetRaceDiffIndex", this.currentDiffIndex);
		this.trackComponents = new BetRaceTrackComponent[GameManager.Instance.tracks.Length];
		for (int i = 0; i < this.trackComponents.Length; i++)
		{
			this.trackComponents[i] = new BetRaceTrackComponent();
			this.trackComponents[i].trackIndex = i;
			this.trackComponents[i].init("BetRaceModel");
		}
		this.RaceRules.LapPerRace = this.laps;
		this.RaceRules.DifficultLevel = this.CurrentDiffLevel;
	}

	public override ATrackComponent CurrentTrackComponent
	{
		get
		{
			return this.trackComponents[this.currentTrack];
		}
	}

	public override int getTrackComponentSize()
	{
		return this.trackComponents.Length;
	}

	public override void loadLevel()
	{
		// The handler is subscribed before the request so that the reply is caught. The handler
		// removes itself, so each loadLevel handles one reply.
		GameManager.Instance.server.BetServer.PlayerNamesObtained += this.HandlePlayerNamesObtained;
		GameManager.Instance.server.BetServer.GetNames();
	}

	private void HandlePlayerNamesObtained(object sender, PlayerNames e)
	{
		GameManager.Instance.server.BetServer.PlayerNamesObtained -= this.HandlePlayerNamesObtained;
		this.RaceRules.LapPerRace = this.laps;
		this.RaceRules.DifficultLevel = this.CurrentDiffLevel;
		if (this.CurrentTrack.IsUnlocked)
		{
			// The tier's Enemies array is assigned and renamed in place. e.Names must not be
			// longer than that array, or the indexing fails.
			GameManager.Instance.singlePlayer.Enemies = this.DificultyLevels[this.CurrentDiffIndex].Enemies;
			for (int i = 0; i < e.Names.Length; i++)
			{
				GameManager.Instance.singlePlayer.Enemies[i].name = e.Names[i];
			}
			GameManager.Instance.CurrentModel = this;
			this.RaceRules.raceModel = this;
			this.OnRaceStartingEvent(EventArgs.Empty);
			GA.API.Design.NewEvent("Bet Race Started", (float)this.CurentTrackIndex);
			GameManager.Instance.load();
		}
	}

	/// <summary>
	/// Prizes are read from the tier of the bet model held at
	/// GameManager.Instance.multiplayer.betMode. Place 2 yields SecondPrize, and place 4 or lower
	/// yields 0.
	/// </summary>
	public override int getRaceSoftPrize(int place)
	{
		if (place == 1)
		{
			return GameManager.Instance.multiplayer.betMode.DificultyLevel.FirstPrize;
		}
		if (place == 2)
		{
			return GameManager.Instance.multiplayer.betMode.DificultyLevel.SecondPrize;
		}
		if (place == 3)
		{
			return GameManager.Instance.multiplayer.betMode.DificultyLevel.ThirdPrize;
		}
		return 0;
	}

	public override void checkScore()
	{
		base.checkScore();
		GA.API.Design.NewEvent(string.Format("Place Obtained In Bet {0} Diff {1}", this.CurentTrackIndex, this.CurrentDiffIndex), (float)this.RaceRules.Player.Stats.Place);
	}

	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
	{
		return GameManager.Instance.singlePlayer.AiModifier;
	}

	/// <summary>
	/// One tier per difficulty index; it holds the per-place prizes and the enemy roster used when
	/// the race starts.
	/// </summary>
	[Serializable]
	public class BetRaceDifficultyLevel
	{
		public int Cost;

		public int FirstPrize;

		public int SecondPrize;

		public int ThirdPrize;

		public RacerProfile[] Enemies;
	}
}
