/*
 * Calls respawn on the energy respawns of the first non-player Ship found in the scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class RespawnEnemy : TutorialAction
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

        ship.ShipEnergy.respawns.respawn();
    }
}
