/*
 * Tutorial condition, checked by polling, that holds while the player's ship has exactly zero
 * shields; it subscribes to nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class ShieldsAreOut : TutorialCondition {
	[NonSerialized]
	private PlayerShip ship;

	public override bool IsConditionFulfill() {
		return ship.ShipEnergy.Shields == 0;
	}

	public override void InitializeCondition() {
		ship = (PlayerShip) UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
	}

	public override void FinalizeCondition() {
	}
}
