/*
 * Overwrites the player ship's mine count with Ammo rather than adding to it, and does nothing
 * without a PlayerShip.
 */
using System;
using UnityEngine;

[Serializable]
public class SetPlayerMines : TutorialAction
{
    public int Ammo;

    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));

        if (ship != null)
        {
            ship.ShipFight.mines.Ammo = Ammo;
        }
    }
}
