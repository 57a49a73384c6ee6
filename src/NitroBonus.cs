/*
 * Pickup that adds nitro charges to a ship's speed mode, with sound, icon and HUD animation for
 * the player.
 */
using UnityEngine;

public class NitroBonus : ABonus {
	public int nitrosToAdd = 1;
	
	public override void execute() {
        ship.playBonusRing();
        // The ring has already played, so a ship without movement still shows the effect but gains
        // no nitro.
        if (ship.ShipMovement == null) {
            return;
        }
        ship.ShipMovement.mode.Nitros += nitrosToAdd;
        if (ship is PlayerShip) {
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
            showIcon(((PlayerShip)ship).Hud);
            ((PlayerShip)ship).Hud.ScaleNitros();
        }
	}
}
