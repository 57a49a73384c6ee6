/*
 * Moves the first non-player ship found to a fixed local position and rotation, then re-aims its
 * movement and resets it.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class PutEnemyOnPosition : TutorialAction
{
    public float LocalPositionX;
    public float LocalPositionY;
    public float LocalPositionZ;
    public float LocalRotationX;
    public float LocalRotationY;
    public float LocalRotationZ;

    public override void Execute()
    {
        var ships = (Ship[])UnityEngine.Object.FindObjectsOfType(typeof(Ship));
        // First throws when every Ship in the scene is a PlayerShip.
        var ship = ships.First(s => !(s is PlayerShip));

        ship.transform.localPosition = new Vector3(LocalPositionX, LocalPositionY, LocalPositionZ);
        ship.transform.localRotation = Quaternion.Euler(LocalRotationX, LocalRotationY, LocalRotationZ);
        // Aims 100 units behind the ship, using the world pose that results from the local values
        // set above.
        ship.ShipMovement.Direction = ship.transform.position - ship.transform.forward * 100f;
        ship.ShipMovement.Reset();
    }
}
