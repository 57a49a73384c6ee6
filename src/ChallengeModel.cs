/*
 * Runs challenge mode over an inspector-assigned list of challenge tracks. Winning adds the fixed
 * hard and soft prizes to the profile and the soft prize to the leaderboard.
 */
using System;
using UnityEngine;

[Serializable]
public class ChallengeModel : AModeModel
{
	public int hardPrize;

	public int softPrize;

	public ChallengeTrackComponent[] trackComponents;

	public override void init()
	{
		ChallengeTrackComponent[] components = this.trackComponents;
		for (int i = 0; i < components.Length; i++)
		{
			ChallengeTrackComponent challengeTrackComponent = components[i];
			challengeTrackComponent.init("ChallengeModel");
		}
	}

	public override ATrackComponent CurrentTrackComponent
	{
		get
		{
			return this.trackComponents[this.currentTrack];
		}
	}

	public override void checkScore()
	{
		// Unlike the base checkScore, the race's own points are not added; only the fixed prizes
		// are paid, and only after the component is scored and reports a win.
		this.CurrentTrackComponent.checkScore();
		if (this.trackComponents[this.currentTrack].IsPlayerWinner)
		{
			PlayerProfile player = GameManager.Instance.player;
			player.BigPoints += this.hardPrize;
			player.SmallPoints += this.softPrize;
			LeaderboardManager.AddScore(this.softPrize);
		}
	}

	public override int getTrackComponentSize()
	{
		return this.trackComponents.Length;
	}

	/// <summary>
	/// Returns null, so this mode supplies no AI speed modifier.
	/// </summary>
	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
	{
		return null;
	}
}
