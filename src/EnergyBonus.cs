/*
 * Pickup that refills a ship's energy by its maxHealth, with sound and HUD icon for the player
 * only.
 */
using UnityEngine;

public class EnergyBonus : ABonus {
	public override void execute() {
        // The ring effect plays for every ship, AI included.
        ship.playBonusRing();
        ship.ShipEnergy.addEnergy(ship.ShipEnergy.maxHealth);
        if (ship is PlayerShip) {
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
            showIcon(((PlayerShip)ship).Hud);
        }
    }
}
