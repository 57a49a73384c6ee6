/*
 * Trigger that stays in place and only shows its HUD icon to the player ship.
 */
using UnityEngine;

public class ArrowBonus : ABonus {
    public override void execute() {
        hiddenable = false;

        if(ship is PlayerShip) {
            showIcon(((PlayerShip)ship).Hud);
        }
    }
}
