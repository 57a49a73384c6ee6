/*
 * Trigger that stays active and gives AI-controlled ships a direction displacement picked at
 * random from DisplaceValues.
 */
using UnityEngine;
using System.Linq;

public class DirectionDisplacementChanger : ABonus {
    public float[] DisplaceValues;
	
	public override void execute() {
		hiddenable = false;
		if(ship.Control is AiControl) {
			// The integer Random.Range excludes its upper bound, so every entry can be chosen.
			ship.ShipMovement.DirectionDisplacement = DisplaceValues[Random.Range(0, DisplaceValues.Count())];
		}
	}
}
