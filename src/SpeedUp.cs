/*
 * Starts or ends the ship's speed-up depending on startSpeedUp, marking the bonus not hiddenable.
 */
using UnityEngine;

public class SpeedUp : ABonus {
	
	public bool startSpeedUp = true;
	public bool allowsBreaking = true;
	public override void execute () {
		hiddenable = false;	
		if(startSpeedUp){
			ship.ShipMovement.speedUp(allowsBreaking);
		}else{
			ship.ShipMovement.speedUpEnd();
		}
	}
}
