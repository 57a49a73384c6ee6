/*
 * Debug race mode whose track components are supplied already built rather than created here. init
 * initialises each one and fixes races at three laps, and Position is a counter stepped freely up
 * or down.
 */
using System;

[Serializable]
public class GhostDebugModel : AModeModel
{
	public GhostDebugTrackComponent[] trackComponents;

	public int Position { get; set; }

	public override void init ()
	{
		foreach (var item in trackComponents) {
			item.init ("GhostDebugModel");	
		}

		RaceRules.LapPerRace = 3;
	}

	public override int getTrackComponentSize ()
	{
		return trackComponents.Length;
	}

	public override ATrackComponent CurrentTrackComponent {
		get {
			return trackComponents [currentTrack];
		}
	}

	public void nextPosition ()
	{
		this.Position++;
	}

	public void prevPosition ()
	{
		this.Position--;
	}

	public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier ()
	{
		return null;
	}
}
