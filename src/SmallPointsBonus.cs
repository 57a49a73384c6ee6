/*
 * On pickup the bonus ring plays for any ship, but only a player ship gets the sound, points and
 * HUD icon.
 */
using UnityEngine;

public class SmallPointsBonus : ABonus {

	public int smallPoints = 1;
	
	public override void execute () {
		ship.playBonusRing();
		if (ship is PlayerShip) {
			RaceSfxPlayer.Instance.playInterruptedSound(audioS,PoolManager.Instance.smallPointBonusVol,false);
			((PlayerShip)ship).addSmallPoints(smallPoints);
			showIcon(((PlayerShip)ship).Hud);
		}
	}
}
