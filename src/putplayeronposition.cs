/*
 * Places the player ship at a fixed local rotation and position, points its movement 100 units
 * behind it, resets movement and snaps the camera.
 */
using System;
using UnityEngine;

[Serializable]
public class PutPlayerOnPosition : TutorialAction
{
    public float LocalPositionX;
    public float LocalPositionY;
    public float LocalPositionZ;
    public float LocalRotationX;
    public float LocalRotationY;
    public float LocalRotationZ;

    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

        if (ship != null)
        {
            ship.transform.localRotation = Quaternion.Euler(LocalRotationX, LocalRotationY, LocalRotationZ);
            ship.transform.localPosition = new Vector3(LocalPositionX, LocalPositionY, LocalPositionZ);

            // Uses the world position and forward axis that result from the local values just set.
            ship.ShipMovement.Direction = ship.transform.position - ship.transform.forward * 100f;
            ship.ShipMovement.Reset();
            ship.Cam.Snap();
        }
    }
}
