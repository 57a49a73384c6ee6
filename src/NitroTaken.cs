/*
 * Tutorial condition met once the player's ship picks up one of the nitro bonuses found in the
 * scene at initialization; pickups by other ships are ignored.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class NitroTaken : TutorialCondition {
	[NonSerialized]
    private ABonus[] _bonuses;
	[NonSerialized]
    private bool _bonusTaken;

	public override void InitializeCondition() {
        _bonusTaken = false;
        _bonuses = ((ABonus[])UnityEngine.Object.FindObjectsOfType(typeof(ABonus))).Where(bonus => bonus is NitroBonus).ToArray();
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
        // Detaches from the same array captured at initialization, so bonuses that appeared later
        // were never watched.
        foreach (var bonus in _bonuses) {
            bonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill() {
        return _bonusTaken;
	}
}
