/*
 * Tutorial condition met once the player's ship picks up any small points bonus present when the
 * condition is initialized; other ships' pickups do not count.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class PointsTaken : TutorialCondition {
	[NonSerialized]
    private ABonus[] _bonuses;
	[NonSerialized]
    private bool _bonusTaken;

	public override void InitializeCondition() {
        _bonusTaken = false;
        // Keeps only the SmallPointsBonus objects, and the same array is used later to detach, so
        // each subscription is undone.
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus => bonus is SmallPointsBonus).ToArray();
        foreach (var bonus in _bonuses) {
            bonus.BonusTakenEvent += HandleBonusTakenEvent;
        }
	}

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e) {
        if (e.Ship is PlayerShip) {
            _bonusTaken = true;
        }
    }

	public override void FinalizeCondition() {
        foreach (var bonus in _bonuses) {
            bonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill() {
        return _bonusTaken;
	}
}
