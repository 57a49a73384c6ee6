/*
 * Pickup that adds ammoToAdd rounds to the ship's gun; player ships also get sound, icon and a gun
 * HUD animation.
 */
using UnityEngine;

public class GunBonus : ABonus {
    public int ammoToAdd = 50;
    public override void execute() {
        ship.playBonusRing();
        ship.ShipFight.gun.Ammo += ammoToAdd;
		
        if (ship is PlayerShip) {
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
            showIcon(((PlayerShip)ship).Hud);
            ((PlayerShip)ship).Hud.ScaleGun();
        }
    }
}
