/*
 * Condition fulfilled while the player's gun ammunition is exactly zero. InitializeCondition must
 * run first so the ship is found.
 */
using System;
using UnityEngine;

[Serializable]
public class GunIsOut : TutorialCondition
{
    [NonSerialized]
    private PlayerShip ship;

    public override bool IsConditionFulfill()
    {
        return ship.ShipFight.gun.Ammo == 0;
    }

    public override void InitializeCondition()
    {
        ship = (PlayerShip)FindObjectOfType(typeof(PlayerShip));
    }

    public override void FinalizeCondition()
    {
    }
}
