/*
 * Base class for race mode models. Each subclass supplies its own track components, and this class
 * turns the current index into the track, the race rules and the prizes. loadLevel registers the
 * model with GameManager before loading. checkScore adds the player's race points to the
 * leaderboard and the profile, then lets the track component do its own scoring.
 */
using UnityEngine;

public abstract class AModeModel
{
	public float DontFireTime = 5f;

	public float WaitAfterFinish = 3f;

	protected int currentTrack;

	public bool bonusGiven;

	public abstract ATrackComponent CurrentTrackComponent
	{
		get;
	}

	/// <summary>
	/// The setter wraps by the component count: with 4 components, setting 5 stores 1.
	/// </summary>
	public int CurentTrackIndex
	{
		get
		{
			return this.currentTrack;
		}
		set
		{
			this.currentTrack = value % this.getTrackComponentSize();
		}
	}

	public virtual Track CurrentTrack
	{
		get
		{
			return GameManager.Instance.tracks[this.CurrentTrackComponent.trackIndex];
		}
	}

	public ARace RaceRules
	{
		get
		{
			return this.CurrentTrackComponent.RaceRules;
		}
	}

	public abstract void init();

	public virtual int getRaceSoftPrize(int place)
	{
		return 0;
	}

	public virtual int getRaceHardPrize(int place)
	{
		return 0;
	}

	public abstract int getTrackComponentSize();

	/// <summary>
	/// Wraps forward: index 3 of 4 moves to 0.
	/// </summary>
	public virtual void nextTrack()
	{
		this.currentTrack = (this.currentTrack + 1) % this.getTrackComponentSize();
	}

	/// <summary>
	/// Wraps backward: index 0 moves to the last component, which is the count minus 1.
	/// </summary>
	public virtual void prevTrack()
	{
		this.currentTrack--;
		if (this.currentTrack < 0)
		{
			this.currentTrack = this.getTrackComponentSize() - 1;
		}
	}

	public virtual void checkScore()
	{
		LeaderboardManager.AddScore(this.RaceRules.Player.SmallPoints);
		GameManager.Instance.player.SmallPoints += this.RaceRules.Player.SmallPoints;
		this.CurrentTrackComponent.checkScore();
	}

	public virtual void quit()
	{
		GameManager.Instance.loadMenu();
	}

	/// <summary>
	/// Does nothing while the current track is locked; otherwise it restores enemies, makes this
	/// the current model and loads.
	/// </summary>
	public virtual void loadLevel()
	{
		if (this.CurrentTrack.IsUnlocked)
		{
			GameManager.Instance.singlePlayer.RestoreEnemies();
			GameManager.Instance.CurrentModel = this;
			GameManager.Instance.load();
		}
	}

	public abstract SingleplayerMode.AiSpeedModifier GetAiSpeedModifier();

	/// <summary>
	/// A lower place is better, so the stored rank only drops: BestRank 3 with place 2 becomes 2,
	/// and place 4 leaves it at 3.
	/// </summary>
	public void SetBestPlace(int place)
	{
		if (GameManager.Instance.player.BestRank > place)
		{
			GameManager.Instance.player.BestRank = place;
		}
	}
}
