/*
 * Overwrites the player ship's shield value with Shields, and does nothing when the scene holds no
 * PlayerShip.
 */
using System;
using UnityEngine;

[Serializable]
public class SetPlayerShields : TutorialAction
{
    public int Shields;

    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

        if (ship != null)
        {
            ship.ShipEnergy.Shields = Shields;
        }
    }
}
