/*
 * Runs the online destruction race: one ChinaKillTrackComponent per game track, a difficulty index
 * into cost and prize tiers, and lobby events from the multiplayer server. loadLevel subscribes to
 * the server and asks for a game with type argument 1. When the game is created, the handler drops
 * its subscriptions, charges the entry fee in ChinaF2P builds, points the race rules back at this
 * model and runs the base load. checkScore pays at most one first-place prize per game and records
 * the last track played.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChinaKillMatchModel : AModeModel
{
	public ChinaKillMatchModel.KillRaceDifficultyLevel[] difficulty;

	/// <summary>
	/// Index into difficulty; it starts at 0 and changes only through the DifficultLevel setter.
	/// </summary>
	private int difficultLevel;

	public ChinaKillTrackComponent[] trackComponents;

	[HideInInspector]
	public string[] UserNames;

	/// <summary>
	/// Stays at -1 until checkScore records a finished race.
	/// </summary>
	[HideInInspector]
	public int lastRaceTrackId = -1;

	[HideInInspector]
	public string lastRaceTrack = string.Empty;

	/// <summary>
	/// Both results and playerResults are recreated as empty by init.
	/// </summary>
	public List<ChinaKillMatchModel.RaceResultsK> results;

	public ChinaKillMatchModel.RaceResultsK playerResults;

	[HideInInspector]
	public bool wasSend = true;

	public SingleplayerMode.AiSpeedModifierWithFallback AiSpeedModifier;

	public int DifficultLevel
	{
		get
		{
			return this.difficultLevel;
		}
		// Values at or above difficulty.Length are ignored: with 3 tiers, setting 3 keeps the old
		// level. Negative values are accepted.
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
		this.trackComponents = new ChinaKillTrackComponent[GameManager.Instance.tracks.Length];
		for (int i = 0; i < this.trackComponents.Length; i++)
		{
			this.trackComponents[i] = new ChinaKillTrackComponent();
			this.trackComponents[i].trackIndex = i;
			this.trackComponents[i].init("MultiplayerDestructMode");
		}
		this.results = new List<ChinaKillMatchModel.RaceResultsK>();
		this.playerResults = new ChinaKillMatchModel.RaceResultsK(string.Empty, 0, 0);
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

	/// <summary>
	/// The handlers are subscribed before FindNewGame so that no lobby event is missed. The speed
	/// mode passes 0 as the last argument and this mode passes 1.
	/// </summary>
	public override void loadLevel()
	{
		GameManager.Instance.singlePlayer.RestoreEnemies();
		GameManager.Instance.server.MultiplayerGame.GameCreated += this.HandleGameCreated;
		GameManager.Instance.server.MultiplayerGame.QuitFromLobby += this.HandleQuitFromLobby;
		GameManager.Instance.server.MultiplayerGame.UserJoined += this.HandleUserJoined;
		GameManager.Instance.server.MultiplayerGame.FindNewGame(this.DifficultLevel, this.currentTrack, 1);
	}

	private void HandleGameCreated(object sender, EventArgs e)
	{
		// Cleared for each new game so that checkScore can pay the first-place prize once.
		this.bonusGiven = false;
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			// The entry fee is charged only in the ChinaF2P deploy type, and the balance is clamped
			// at zero rather than going negative.
			GameManager.Instance.player.BigPoints -= this.GetDifficultyCost();
			if (GameManager.Instance.player.BigPoints < 0)
			{
				GameManager.Instance.player.BigPoints = 0;
			}
		}
		// Removing all three handlers stops created, quit and join events from later lobbies
		// reaching this model. The casts below need RaceRules to be a MultiplayerDestructionRace,
		// and they reset it before the GameStarting listeners run.
		this.UnregisterEvents();
		((MultiplayerDestructionRace)this.RaceRules).raceModel = this;
		((MultiplayerDestructionRace)this.RaceRules).ShipsRoot = null;
		((MultiplayerDestructionRace)this.RaceRules).WasInitialized = false;
		this.OnGameStarting(EventArgs.Empty);
		GA.API.Design.NewEvent("Multiplayer Race Started", (float)this.CurentTrackIndex);
		// The base load restores enemies again and loads only if the current track is unlocked.
		base.loadLevel();
	}

	/// <summary>
	/// Leaving the lobby only removes the subscriptions; nothing loads.
	/// </summary>
	private void HandleQuitFromLobby(object sender, EventArgs e)
	{
		this.UnregisterEvents();
	}

	/// <summary>
	/// Keeps the latest name list from the server and replaces the previous one.
	/// </summary>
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
	/// A hard prize is paid only for first place in ChinaF2P builds; every other case returns 0.
	/// </summary>
	public override int getRaceHardPrize(int place)
	{
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P && place == 1)
		{
			return this.GetDifficultyPrize();
		}
		return 0;
	}

	/// <summary>
	/// In ChinaF2P builds this returns -1 for every place, otherwise 0.
	/// </summary>
	public override int getRaceSoftPrize(int place)
	{
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// In ChinaF2P builds only the first-place prize is paid, guarded by bonusGiven; otherwise base
	/// scoring and best place apply.
	/// </summary>
	public override void checkScore()
	{
		int prize = 0;
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			// bonusGiven makes a repeated checkScore within one game pay only once; it is reset in
			// HandleGameCreated.
			if (!this.bonusGiven && this.RaceRules.Player.Stats.Place == 1)
			{
				prize = this.GetDifficultyPrize();
				GameManager.Instance.player.BigPoints += prize;
				this.bonusGiven = true;
			}
			GA.API.Design.NewEvent(string.Format("Place Obtained In Destruction Race {0} {1}", this.CurentTrackIndex, this.MultiplayerDifficulty), (float)this.RaceRules.Player.Stats.Place);
		}
		else
		{
			base.checkScore();
			base.SetBestPlace(this.RaceRules.Player.Stats.Place);
			GA.API.Design.NewEvent(string.Format("Place Obtained In Destruction Race {0} {1}", this.CurentTrackIndex, this.MultiplayerDifficulty), (float)this.RaceRules.Player.Stats.Place);
		}
		// The last track's name and index are recorded in both branches.
		this.lastRaceTrack = this.CurrentTrack.TrackDisplayedName;
		this.lastRaceTrackId = this.CurentTrackIndex;
	}

	/// <summary>
	/// Maps the level to a tier: 0 reads difficulty[0], 2 reads difficulty[2], and any other value,
	/// such as 1 or -1, reads difficulty[1].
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
	/// Uses the same tier mapping as GetDifficultyPrize; HandleGameCreated deducts the result as
	/// the entry fee.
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
	/// Returns EASY whatever DifficultLevel is; the analytics strings in checkScore use it.
	/// </summary>
	public ShipProfile.MULTIPAYER_DIFF_CATEGORY MultiplayerDifficulty
	{
		get
		{
			return ShipProfile.MULTIPAYER_DIFF_CATEGORY.EASY;
		}
	}

	/// <summary>
	/// Leaves the server game before returning to the menu through the base quit.
	/// </summary>
	public override void quit()
	{
		GameManager.Instance.server.MultiplayerGame.ExitGame();
		base.quit();
	}

	/// <summary>
	/// The inspector modifier is used only when its Override flag is set; otherwise the global
	/// single-player modifier is used.
	/// </summary>
	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
	{
		return (!this.AiSpeedModifier.Override) ? GameManager.Instance.singlePlayer.AiModifier : this.AiSpeedModifier;
	}

	[Serializable]
	public class KillRaceDifficultyLevel
	{
		public int Cost;

		public int Prize;
	}

	/// <summary>
	/// One result row holding a player name, a frag count and a place.
	/// </summary>
	[Serializable]
	public class RaceResultsK
	{
		public string playerName;

		public int frags;

		public int place;

		public RaceResultsK(string name, int frag, int plc)
		{
			this.playerName = name;
			this.frags = frag;
			this.place = plc;
		}
	}
}
