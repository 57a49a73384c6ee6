/*
 * Tutorial condition, checked by polling, that holds while the player's ship has exactly zero
 * rocket ammo; it uses no events.
 */
using System;
using UnityEngine;

[Serializable]
public class RocketsAreOut : TutorialCondition {
	[NonSerialized]
	private PlayerShip ship;

	public override bool IsConditionFulfill() {
		return ship.ShipFight.rockets.Ammo == 0;
	}

	public override void InitializeCondition() {
		ship = (PlayerShip) UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
	}

	public override void FinalizeCondition() {
	}
}
