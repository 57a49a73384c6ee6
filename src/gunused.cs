/*
 * Condition fulfilled once the player's gun ammunition drops below its previous value after
 * initialization.
 */
using System;
using UnityEngine;

[Serializable]
public class GunUsed : TutorialCondition
{
    [NonSerialized]
    private PlayerShip _ship;
    [NonSerialized]
    private bool _used;
    [NonSerialized]
    private int ammo;

    private void GunAmmoChanged(int ammount)
    {
        // For example, with 10 stored, an event of 9 sets the flag. A rise to 12 only updates the
        // stored value.
        if (ammount < ammo)
        {
            _used = true;
        }

        ammo = ammount;
    }

    public override void InitializeCondition()
    {
        _used = false;
        _ship = (PlayerShip)FindObjectOfType(typeof(PlayerShip));
        ammo = _ship.ShipFight.gun.Ammo;
        _ship.ShipFight.gun.AmmoChangeEvent += GunAmmoChanged;
    }

    public override bool IsConditionFulfill()
    {
        return _used;
    }
}
