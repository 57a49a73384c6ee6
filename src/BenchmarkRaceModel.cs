/*
 * Runs one fixed benchmark track as a one-lap race at the first difficulty level; the component
 * count is 1, so nextTrack and prevTrack always stay on index 0.
 */
using System;
using UnityEngine;

[Serializable]
public class BenchmarkRaceModel : AModeModel
{
	public BenchmarkTrackComponent BenchmarkTrack;

	public override void init()
	{
		this.BenchmarkTrack.init("BenchmarkModel");
		this.RaceRules.LapPerRace = 1;
		this.RaceRules.DifficultLevel = GameManager.Instance.singlePlayer.diffLevels[0];
	}

	public override int getTrackComponentSize()
	{
		return 1;
	}

	public override ATrackComponent CurrentTrackComponent
	{
		get
		{
			return this.BenchmarkTrack;
		}
	}

	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
	{
		return GameManager.Instance.singlePlayer.AiModifier;
	}
}
