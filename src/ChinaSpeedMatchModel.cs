/*
 * Runs the online speed race: one MultiplayerTrackComponen per game track, cost and prize tiers
 * chosen by a difficulty index, and lobby events from the multiplayer server. When the server
 * creates a game, the tier's entry fee is charged and the balance is clamped at zero. The lobby
 * handlers are then removed and the level loads through the base model. Scoring pays the tier
 * prize in hard points for first place once per game, and adds no race points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChinaSpeedMatchModel : AModeModel
{
	public ChinaSpeedMatchModel.SpeedRaceDifficultyLevel[] difficulty;

	private int difficultLevel;

	public MultiplayerTrackComponen[] trackComponents;

	[HideInInspector]
	public string[] UserNames;

	[HideInInspector]
	public string lastRaceTrack = string.Empty;

	/// <summary>
	/// Stays at -1 until checkScore records a finished race.
	/// </summary>
	[HideInInspector]
	public int lastRaceTrackId = -1;

	public List<ChinaSpeedMatchModel.RaceResults> results;

	public ChinaSpeedMatchModel.RaceResults playerResults;

	[HideInInspector]
	public bool wasSend = true;

	public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

	public int DifficultLevel
	{
		get
		{
			return this.difficultLevel;
		}
		// Values at or above difficulty.Length are ignored: with 3 tiers, setting 5 keeps the old
		// level.
		set
		{
			if (value < this.difficulty.Length)
			{
				this.difficultLevel = value;
			}
		}
	}

	public event EventHandler GameStarting;

	protected virtual void OnGameStarting(EventArgs e)
	{
		EventHandler gameStarting = this.GameStarting;
		if (gameStarting != null)
		{
			gameStarting(this, e);
		}
	}

	public override void init()
	{
		this.trackComponents = new MultiplayerTrackComponen[GameManager.Instance.tracks.Length];
		for (int i = 0; i < this.trackComponents.Length; i++)
		{
			this.trackComponents[i] = new MultiplayerTrackComponen();
			this.trackComponents[i].trackIndex = i;
			this.trackComponents[i].init("MultiplayerMode");
		}
		// init recreates both results and playerResults as empty.
		this.results = new List<ChinaSpeedMatchModel.RaceResults>();
		this.playerResults = new ChinaSpeedMatchModel.RaceResults(string.Empty, 0f, 0);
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
		GameManager.Instance.singlePlayer.RestoreEnemies();
		GameManager.Instance.server.MultiplayerGame.GameCreated += this.HandleGameCreated;
		GameManager.Instance.server.MultiplayerGame.QuitFromLobby += this.HandleQuitFromLobby;
		GameManager.Instance.server.MultiplayerGame.UserJoined += this.HandleUserJoined;
		// The handlers are subscribed before the request so that no event is missed; this mode
		// passes 0 as the last argument.
		GameManager.Instance.server.MultiplayerGame.FindNewGame(this.DifficultLevel, this.currentTrack, 0);
	}

	private void HandleGameCreated(object sender, EventArgs e)
	{
		// Cleared for each new game so that first place is paid once.
		this.bonusGiven = false;
		// The fee is charged in every deploy type, and a balance that goes negative is set to 0.
		// For example, 30 points with a fee of 50 leaves 0.
		GameManager.Instance.player.BigPoints -= this.GetDifficultyCost();
		if (GameManager.Instance.player.BigPoints < 0)
		{
			GameManager.Instance.player.BigPoints = 0;
		}
		// Removing the handlers keeps later lobbies from reaching this model. The casts below need
		// RaceRules to be a MultiplayerRace.
		this.UnregisterEvents();
		((MultiplayerRace)this.RaceRules).raceModel = this;
		((MultiplayerRace)this.RaceRules).ShipsRoot = null;
		((MultiplayerRace)this.RaceRules).WasInitialized = false;
		this.OnGameStarting(EventArgs.Empty);
		GA.API.Design.NewEvent("Multiplayer Race Started", (float)this.CurentTrackIndex);
		// The base load still checks that the track is unlocked before it loads.
		base.loadLevel();
	}

	private void HandleQuitFromLobby(object sender, EventArgs e)
	{
		this.UnregisterEvents();
	}

	private void HandleUserJoined(object sender, UserJoinedArgs e)
	{
		this.UserNames = e.Names;
	}

	private void UnregisterEvents()
	{
		GameManager.Instance.server.MultiplayerGame.QuitFromLobby -= this.HandleQuitFromLobby;
		GameManager.Instance.server.MultiplayerGame.GameCreated -= this.HandleGameCreated;
		GameManager.Instance.server.MultiplayerGame.UserJoined -= this.HandleUserJoined;
	}

	/// <summary>
	/// Only place 1 earns the tier prize; every other place returns 0.
	/// </summary>
	public override int getRaceHardPrize(int place)
	{
		if (place == 1)
		{
			return this.GetDifficultyPrize();
		}
		return 0;
	}

	/// <summary>
	/// Returns -1 for every place.
	/// </summary>
	public override int getRaceSoftPrize(int place)
	{
		return -1;
	}

	/// <summary>
	/// base.checkScore is not called, so race points are not added to the profile or the
	/// leaderboard, and the best place is not updated.
	/// </summary>
	public override void checkScore()
	{
		int place = this.RaceRules.Player.Stats.Place;
		int prize = 0;
		if (!this.bonusGiven && place == 1)
		{
			prize = this.GetDifficultyPrize();
			GameManager.Instance.player.BigPoints += prize;
			this.bonusGiven = true;
		}
		GA.API.Design.NewEvent(string.Format("Place Obtained In Multiplayer {0}", this.CurentTrackIndex), (float)this.RaceRules.Player.Stats.Place);
		this.lastRaceTrack = this.CurrentTrack.TrackDisplayedName;
		this.lastRaceTrackId = this.CurentTrackIndex;
	}

	/// <summary>
	/// Maps the level to a tier: 0 reads difficulty[0], 2 reads difficulty[2], and anything else,
	/// such as 1, reads difficulty[1].
	/// </summary>
	private int GetDifficultyPrize()
	{
		int diffLevel = this.DifficultLevel;
		if (diffLevel == 0)
		{
			return this.difficulty[0].Prize;
		}
		if (diffLevel != 2)
		{
			return this.difficulty[1].Prize;
		}
		return this.difficulty[2].Prize;
	}

	/// <summary>
	/// Uses the same mapping as GetDifficultyPrize; HandleGameCreated deducts the result as the
	/// entry fee.
	/// </summary>
	public int GetDifficultyCost()
	{
		int diffLevel = this.DifficultLevel;
		if (diffLevel == 0)
		{
			return this.difficulty[0].Cost;
		}
		if (diffLevel != 2)
		{
			return this.difficulty[1].Cost;
		}
		return this.difficulty[2].Cost;
	}

	/// <summary>
	/// Returns EASY whatever DifficultLevel is.
	/// </summary>
	public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty
	{
		get
		{
			return ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY;
		}
	}

	/// <summary>
	/// Leaves the server game before returning to the menu.
	/// </summary>
	public override void quit()
	{
		GameManager.Instance.server.MultiplayerGame.ExitGame();
		base.quit();
	}

	/// <summary>
	/// The inspector modifier is used only when Override is set.
	/// </summary>
	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
	{
		return (!this.AiSpeedModifier.Override) ? GameManager.Instance.singlePlayer.AiModifier : this.AiSpeedModifier;
	}

	[Serializable]
	public class SpeedRaceDifficultyLevel
	{
		public int Cost;

		public int Prize;
	}

	/// <summary>
	/// One result row holding a player name, a total time and a place.
	/// </summary>
	[Serializable]
	public class RaceResults
	{
		public string playerName;

		public float totalTime;

		public int place;

		public RaceResults(string name, float time, int plc)
		{
			this.playerName = name;
			this.totalTime = time;
			this.place = plc;
		}
	}
}
