/*
 * Pickup that adds rocketsToAdd rockets; player ships also get sound, icon and a rocket HUD
 * animation.
 */
using UnityEngine;

public class RocketsBonus : ABonus {
	public int rocketsToAdd = 5;
	
	public override void execute() {
        ship.playBonusRing();
        ship.ShipFight.rockets.Ammo += rocketsToAdd; 
        if (ship is PlayerShip) {
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
            showIcon(((PlayerShip)ship).Hud);
            ((PlayerShip)ship).Hud.ScaleRocket();
        }
    }
}
