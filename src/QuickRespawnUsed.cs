/*
 * Tutorial condition met once the quick respawn count of the player's ship drops below the last
 * count it saw.
 */
using System;

[Serializable]
public class QuickRespawnUsed : TutorialCondition {
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _respawnUsed;
	[NonSerialized] 
	private int respawns;
	
	 public override void InitializeCondition() {
		_respawnUsed = false;
		_ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		_ship.ShipEnergy.respawns.QuickRespawnAmountEvent += QuickRespawnAmountHandler;
		respawns = _ship.ShipEnergy.respawns.QuickRespawns; 
	}

	public override void FinalizeCondition() {
		 _ship.ShipEnergy.respawns.QuickRespawnAmountEvent -= QuickRespawnAmountHandler;
	}

	public override bool IsConditionFulfill() {
		return _respawnUsed;
	}

	private void QuickRespawnAmountHandler(int amount) {
		// A change from 2 to 1 sets the flag, which then stays set; a change from 1 to 2 only
		// refreshes the stored count.
		if(respawns > amount) {
            _respawnUsed = true;
        } 
		respawns = amount;
	}
}
