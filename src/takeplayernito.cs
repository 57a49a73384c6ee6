/*
 * Subtracts Nitros from the player's movement-mode nitro count, with no lower bound here, and does
 * nothing without a PlayerShip.
 */
using System;
using UnityEngine;

[Serializable]
public class TakePlayerNito : TutorialAction
{
    public int Nitros;

    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

        if (ship != null)
        {
            ship.ShipMovement.mode.Nitros -= Nitros;
        }
    }
}
