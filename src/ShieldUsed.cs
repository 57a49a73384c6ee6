using System;
using UnityEngine;

/// <summary>
/// Tutorial condition met once the player's shield count is reported below the last stored count.
/// </summary>
[Serializable]
public class ShieldUsed : TutorialCondition {
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _used;
	[NonSerialized] 
	private int shields;

	private void ShieldAmmountChanged(int ammount) {
		// Shields going from 2 to 1 latch the flag; a rise only updates the stored count.
		if(ammount < shields) {
			_used = true;
		}
		shields = ammount;
	}

	public override void InitializeCondition() {
		_used = false;
		_ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		shields = _ship.ShipEnergy.Shields;
		_ship.ShipEnergy.ShieldAmountEvent += ShieldAmmountChanged;
	}

	public override bool IsConditionFulfill() {
		return _used;
	}
}
