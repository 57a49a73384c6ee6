/*
 * Sets the player ship's quick respawn count to Respawns, and does nothing when the scene holds no
 * PlayerShip.
 */
using System;
using UnityEngine;

[Serializable]
public class SetQuickRespawnRespawn : TutorialAction
{
    public int Respawns;

    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        
        if (ship != null)
        {
            ship.ShipEnergy.respawns.QuickRespawns = Respawns;
        }
    }
}
