/*
 * Tutorial condition met once the nitro count reported for the player's ship falls below the count
 * stored before it.
 */
using System;
using UnityEngine;

[Serializable]
public class NitroUsed : TutorialCondition {
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _used;
	[NonSerialized] 
	private int nitros;

	private void NitroAmmountChanged(int amount) {
		// A rise from 2 to 3 only updates the stored count, while a drop from 3 to 2 latches the
		// flag.
		if(amount < nitros) {
			_used = true;
		}
		nitros = amount;
	}

	public override void InitializeCondition() {
		_used = false;
		_ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		nitros = _ship.ShipMovement.mode.Nitros;
		_ship.ShipMovement.mode.NitroAmountEvent += NitroAmmountChanged;
	}

	public override bool IsConditionFulfill() {
		return _used;
	}
}
