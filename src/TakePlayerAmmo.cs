/*
 * Subtracts Ammo from the player ship's gun ammunition, with no lower bound applied here, and does
 * nothing without a PlayerShip.
 */
using System;
using UnityEngine;

[Serializable]
public class TakePlayerAmmo : TutorialAction
{
    public int Ammo;

    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        
        if (ship != null)
        {
            ship.ShipFight.gun.Ammo -= Ammo;
        } 
    }
}
