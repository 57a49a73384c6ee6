/*
 * Trigger that changes the player ship's race camera settings and stays active; other ships are
 * ignored.
 */
using UnityEngine;

public class CameraTrigger : ABonus {
    public RaceCameraSettings normalCam, speedUpCam, nitroCam;
    public bool isSpeedUpChangeable = true, isNitroChangeable = true;
    public override void execute() {
        hiddenable = false;

        if(ship is PlayerShip) {
            PlayerShip currentShip = (PlayerShip)ship;
            // The normal camera is always replaced.
            currentShip.Cam.NormalCam = normalCam;

            if(isSpeedUpChangeable) {
                currentShip.Cam.SpeedUpCam = speedUpCam;
            }
            else {
                if(currentShip.ShipMovement.mode.MType == MovementSpeedMode.MovementType.SPEEDUP)
                    currentShip.Cam.Current = speedUpCam;
            }

            if(isNitroChangeable) {
                currentShip.Cam.NitroCam = nitroCam;
            }
            else {
                if(currentShip.ShipMovement.mode.MType == MovementSpeedMode.MovementType.NITRO)
                    currentShip.Cam.Current = nitroCam;
            }
        }
    }
}
