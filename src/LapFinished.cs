/*
 * Tutorial condition met once the player's ship completes a lap lasting at least one second.
 */
using System;
using UnityEngine;

[Serializable]
public class LapFinished : TutorialCondition {
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _lapFinished;

	private void HandleLapFinished(int lap, Ship ship) {
		// With fewer than two LapTime entries the total time is used, otherwise the gap between
		// the last two entries; for example, entries 30 and 52 give 22.
		var time = _ship.Stats.TotalTime;
		if(_ship.Stats.LapTime.Count > 1) {
			time = (_ship.Stats.LapTime[(_ship.Stats.LapTime.Count - 1)] - _ship.Stats.LapTime[(_ship.Stats.LapTime.Count - 2)]);
		}

		if(time < 1F) {
			return;
		}

		_lapFinished = true;
	}

	public override void InitializeCondition() {
		_lapFinished = false;
		_ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		_ship.Stats.LapChangeEvent += HandleLapFinished;
	}

	public override void FinalizeCondition() {
		_ship.Stats.LapChangeEvent -= HandleLapFinished;
	}

	public override bool IsConditionFulfill() {
		return _lapFinished;
	}
}
