/*
 * Trigger pair marking a jump: a start trigger begins the jump, sets the respawn point and
 * optionally nitro; an end trigger reverses these steps.
 */
using UnityEngine;

public class Jump : ABonus {
    /// <summary>
    /// Read only when jumpStart is true, so end triggers may leave it unset.
    /// </summary>
    public Transform respawnPoint;
    /// <summary>
    /// Start and end triggers of one jump need the same value so JumpNitro is matched by
    /// JumpNitroEnd.
    /// </summary>
    public bool speedUp;
    public bool jumpStart = true;
    public override void execute() {
        hiddenable = false;
        if (jumpStart) {
            ship.ShipMovement.jump(jumpStart);
            ship.ShipEnergy.respawns.changeRespawnPosition(false);
            ship.ShipEnergy.respawns.RespawnPosition = respawnPoint.position;
            if(speedUp) {
                ship.ShipMovement.mode.JumpNitro();
            }
        }
        else {
            ship.ShipMovement.jump(jumpStart);
            ship.ShipEnergy.respawns.changeRespawnPosition(true);
            if(speedUp) {
                ship.ShipMovement.mode.JumpNitroEnd();
            }
        }
    }
}
