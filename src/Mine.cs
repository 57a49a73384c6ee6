/*
 * Placed mine that reacts to trigger contact with anything but its owner's ship. It damages every
 * IDestructable component there, raises DealtDamadgeEvent, destroys itself and reports kills to
 * the owner.
 */
using UnityEngine;

public class Mine : MonoBehaviour, IDestroyer
{
	private const string weaponName = "mine";
	
    private float damage;
    protected Ship owner;

    #region IDestroyer Members

    public event System.EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public Ship Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    #endregion

    private void OnTriggerEnter(Collider other)
    {
        Ship ship = other.GetComponent<Ship>();
        // A collider without a Ship component leaves ship null and is not skipped.
        if (ship != null && ship == Owner) return;

        MonoBehaviour[] others = other.GetComponents<MonoBehaviour>();
        foreach(MonoBehaviour script in others)
        {
            if (script is IDestructable)
            {
                var aimHP = ((IDestructable)script).HP;
                ((IDestructable)script).takeDamage(this);
                if (DealtDamadgeEvent != null)
                    DealtDamadgeEvent(this, new DamadgeDealtEventArgs((IDestructable)script));
                // Unity defers Destroy to the end of the frame, so the loop and the kill check
                // below still run.
                Destroy(gameObject);
                if (aimHP>0 && ((IDestructable)script).HP <= 0 && Owner != null)
                    Owner.DestroyedEnemyShip(ship, weaponName);
            }
        }
    }
}
