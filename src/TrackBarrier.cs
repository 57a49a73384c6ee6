/*
 * Barrier that destroys a ship touching it and sets its respawn to respawnPoint's position and
 * rotation; it is not shown while multiplayer is active, and plays a pooled effect when hidden.
 */
using UnityEngine;

public class TrackBarrier : ABonus {
	
	public Transform respawnPoint;
	public string dissapearEffect = "explosion";
	
	public override void show ()
	{
		if(!GameManager.Instance.multiplayer.IsActive) {
			base.show ();
		}
	}
	
	public override void hide ()
	{
		// The effect is placed at the barrier's pose only if the pool returned one.
		AEffect e = PoolManager.Instance.spawnEffect(dissapearEffect);
		if(e != null) {
			e.transform.position = transform.position;
			e.transform.rotation = transform.rotation;
			e.play();
		}
		
		base.hide ();		
	}
	
	public override void execute () {
		hiddenable = false;
		ship.ShipEnergy.respawns.changeRespawnPosition(false);
		ship.ShipEnergy.respawns.RespawnPosition = respawnPoint.position;
		ship.transform.rotation = respawnPoint.rotation;
		ship.ShipEnergy.HP = 0;
		ship.ShipEnergy.destroyModel();
	}
}
