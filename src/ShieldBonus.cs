/*
 * Pickup that adds shieldsToAdd shields to the ship; player ships also get sound, icon and a
 * shields HUD animation.
 */
using UnityEngine;

public class ShieldBonus : ABonus {
	public int shieldsToAdd = 2;
	
	public override void execute() {
        ship.playBonusRing();
        ship.ShipEnergy.Shields += shieldsToAdd;
        if (ship is PlayerShip) {
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
            showIcon(((PlayerShip)ship).Hud);
            ((PlayerShip)ship).Hud.ScaleShields();
        }
    }
}
