/*
 * Tutorial condition met once the player's ship completes a lap of at least one second that took
 * strictly longer than Time.
 */
using System;
using UnityEngine;

[Serializable]
public class LapFinishedInTimeGreater : TutorialCondition {
	public float Time;
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _lapFinished;

	private void HandleLapFinished(int lap, Ship ship) {
		var time = _ship.Stats.TotalTime;
		if(_ship.Stats.LapTime.Count > 1) {
			time = (_ship.Stats.LapTime[(_ship.Stats.LapTime.Count - 1)] - _ship.Stats.LapTime[(_ship.Stats.LapTime.Count - 2)]);
		}
		if(time < 1F) {
			return;
		}
		// Lap length is derived from the last two LapTime entries, so a 22-second lap passes with
		// Time 20 but not with Time 22.
		if(time > Time) {
			_lapFinished = true;
		}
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
