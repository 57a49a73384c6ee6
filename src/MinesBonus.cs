/*
 * Pickup that adds minesToAdd mines; player ships also get sound, icon and a mines HUD animation.
 */
using UnityEngine;

public class MinesBonus : ABonus {
	public int minesToAdd = 10;
	
	public override void execute() {
        ship.playBonusRing();
        ship.ShipFight.mines.Ammo += minesToAdd;
        if (ship is PlayerShip) {
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.bonusTakedVoiceVol, true);
            showIcon(((PlayerShip)ship).Hud);
            ((PlayerShip)ship).Hud.ScaleMines();
        }
    }
}
