/*
 * Tutorial condition met once the player's ship triggers any SpeedUp object present in the scene
 * at initialization; other ships triggering them are ignored.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedUpTaken : TutorialCondition {
	[NonSerialized]
    private SpeedUp[] _speedUps;
	[NonSerialized]
    private bool _bonusTaken;

	public override void InitializeCondition() {
        _bonusTaken = false;
        // SpeedUp objects are searched for directly, with no filtering, and the array is kept so
        // FinalizeCondition can detach them.
        _speedUps = (SpeedUp[])UnityEngine.Object.FindObjectsOfType(typeof(SpeedUp));
        foreach (var speedup in _speedUps) {
            speedup.BonusTakenEvent += HandleBonusTakenEvent;
        }
	}

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e) {
        if (e.Ship is PlayerShip) {
            _bonusTaken = true;
        }
    }

	public override void FinalizeCondition() {
        foreach (var speedup in _speedUps) {
            speedup.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill() {
        return _bonusTaken;
	}
}
