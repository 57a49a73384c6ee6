/*
 * Runs the career mode by handing track selection to the current cup: the track, the component
 * count and the AI speed all come from CurrentCup. init picks the active cup. checkScore records
 * the result in the cup's league and puts off advancing the cup until the next level load. quit
 * records a walkover and advances at once.
 */
using System;
using UnityEngine;

[Serializable]
public class CareerModel : AModeModel
{
	public CupModel[] cups;

	private CupModel currentCup;

	public CupModel CurrentCup
	{
		get
		{
			return this.currentCup;
		}
		set
		{
			this.currentCup = value;
		}
	}

	public CupModel[] Cups
	{
		get
		{
			return this.cups;
		}
	}

	public override void init()
	{
		CupModel[] allCups = this.cups;
		// If several cups are active, the last one in the array wins. If none is active,
		// CurrentCup stays null until startCup sets it.
		for (int i = 0; i < allCups.Length; i++)
		{
			CupModel cupModel = allCups[i];
			cupModel.init();
			if (cupModel.IsActive)
			{
				this.CurrentCup = cupModel;
			}
		}
	}

	public override ATrackComponent CurrentTrackComponent
	{
		get
		{
			return this.CurrentCup.CurrentTrackComponent;
		}
	}

	public override int getTrackComponentSize()
	{
		return this.CurrentCup.getTrackComponentSize();
	}

	public override void checkScore()
	{
		LeaderboardManager.AddScore(this.RaceRules.Player.SmallPoints);
		GameManager.Instance.player.SmallPoints += this.RaceRules.Player.SmallPoints;
		this.CurrentTrack.IsUnlocked = true;
		this.CurrentCup.league.udpdateLeague(this.CurrentTrackComponent);
		// continueCup runs on the next LevelLoadingEvent rather than here. The handler
		// unsubscribes itself, so it runs once per scored race.
		GameManager.Instance.LevelLoadingEvent += this.HandleLevelLoadingEvent;
		// The analytics level is the league's current track index, or the track count once the
		// league has ended.
		GA.API.Design.NewEvent(string.Format("Place Obtained In Cup {0} Level {1}", this.CurrentCup.GetCupIndex(), (!this.CurrentCup.league.isLeagueEnded()) ? this.CurrentCup.league.CurrentTrackIndex : this.CurrentCup.league.TrackComponents.Count), (float)this.RaceRules.Player.Stats.Place);
	}

	public override void quit()
	{
		this.CurrentTrack.IsUnlocked = true;
		this.CurrentCup.league.walkover(this.CurrentTrackComponent);
		this.CurrentCup.continueCup();
		GameManager.Instance.loadMenu();
	}

	private void HandleLevelLoadingEvent(object sender, EventArgs e)
	{
		GameManager.Instance.LevelLoadingEvent -= this.HandleLevelLoadingEvent;
		this.CurrentCup.continueCup();
	}

	public override void loadLevel()
	{
		GameManager.Instance.singlePlayer.Enemies = GameManager.Instance.singlePlayer.career.CurrentCup.enemies;
		GameManager.Instance.CurrentModel = this;
		GameManager.Instance.load();
	}

	public bool isCurrentCupActive()
	{
		return this.CurrentCup != null && this.CurrentCup.IsActive;
	}

	/// <summary>
	/// Deactivates the previous cup before starting the new one, so only the new cup is left active
	/// through this path.
	/// </summary>
	public void startCup(CupModel cup)
	{
		if (this.CurrentCup != null)
		{
			this.CurrentCup.IsActive = false;
		}
		this.CurrentCup = cup;
		this.CurrentCup.startCup();
	}

	/// <summary>
	/// A cup can be bought only when the cup before it in cups is unlocked; for example, buying
	/// cups[2] needs cups[1] unlocked. cups[0] and any cup not in the array return false.
	/// </summary>
	public bool buyCup(CupModel cup)
	{
		for (int i = 1; i < this.cups.Length; i++)
		{
			if (cup == this.cups[i] && this.cups[i - 1].IsUnlocked)
			{
				return this.cups[i].buy();
			}
		}
		return false;
	}

	/// <summary>
	/// With no cup, the global modifier is used. A cup's own modifier is used only when its
	/// Override flag is set.
	/// </summary>
	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
	{
		if (this.CurrentCup == null)
		{
			return GameManager.Instance.singlePlayer.AiModifier;
		}
		SingleplayerMode.AiSpeedModifierWithFallback aiSpeedModifier = this.CurrentCup.GetAiSpeedModifier();
		return (!aiSpeedModifier.Override) ? GameManager.Instance.singlePlayer.AiModifier : aiSpeedModifier;
	}
}
