/*
 * Tutorial condition met once the player's ship completes a lap of at least one second within Time
 * seconds, with the bound included.
 */
using System;
using UnityEngine;

[Serializable]
public class LapFinishedInTimeLess : TutorialCondition {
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
		// Laps under one second were already rejected, so a Time below 1 can never be met; Time 22
		// accepts laps of 1 to 22 seconds.
		if(time <= Time) {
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
