using System;
using UnityEngine;

/// <summary>
/// Tutorial condition met once the player's rocket ammo is reported below the last stored count.
/// </summary>
[Serializable]
public class RocketUsed : TutorialCondition {
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _used;
	[NonSerialized] 
	private int ammo;

	private void RocketAmmoChanged(int ammount) {
		// Ammo going from 3 to 2 latches the flag; a refill only updates the stored count.
		if(ammount < ammo) {
			_used = true;
		}
		ammo = ammount;
	}

	public override void InitializeCondition() {
		_used = false;
		_ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		ammo = _ship.ShipFight.rockets.Ammo;
		_ship.ShipFight.rockets.AmmoChangeEvent += RocketAmmoChanged;
	}

	public override bool IsConditionFulfill() {
		return _used;
	}
}
