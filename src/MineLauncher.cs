/*
 * Drops a mine 5.5 units behind the owner, using playerMine when the owner is a PlayerShip, and
 * hands it the current Damage and Owner.
 */
using UnityEngine;

[System.Serializable]
public class MineLauncher : AWeapon {

    public Mine mine;
    public Mine playerMine;

    public override void use(IDestructable aim)
    {
        type = WeaponType.Mine;
        playSound();
        Mine newMine = (Mine)Object.Instantiate(Owner is PlayerShip ? playerMine : mine, owner.transform.position + owner.transform.forward * -5.5f, owner.transform.rotation);
        newMine.Damage = Damage;
        newMine.Owner = Owner;

        if (UsedEvent != null) UsedEvent.Invoke(newMine);
    }
}
