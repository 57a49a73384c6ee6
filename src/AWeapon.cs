/*
 * Base for weapons fired by a Ship: subclasses implement use, and this class holds damage, ammo
 * and sound and raises AmmoChangeEvent and UsedEvent for listeners.
 */
using UnityEngine;

public abstract class AWeapon {

    public enum WeaponType { MGun, Rocket, Mine }
    public WeaponType type;

    public delegate void AmmoChangeHandler(int amount);
    public AmmoChangeHandler AmmoChangeEvent;
    public delegate void UsedHandler(IDestroyer destroyer);
    public UsedHandler UsedEvent;

    public float damage = 2f;
    protected float damageMultiplier = 1f;
    public float shotDelay = 0.05f;
    protected Ship owner;
    protected int ammo;
    protected bool isWaitingForShot;
    public AudioClip sound;
    protected AudioSource audioS;

    /// <summary>
    /// Requires owner to be set, because the clip plays through owner.playSingleSound at the pool's
    /// weapon volume.
    /// </summary>
    protected void playSound()
    {
        if (sound != null && GameManager.Instance.settings.IsSoundOn)
        {
            owner.playSingleSound(sound, PoolManager.Instance.weaponsVol);
        }
    }

    public abstract void use(IDestructable aim);

    public int Ammo 
    { 
		get { return ammo; } 
        // Every assignment raises AmmoChangeEvent with the new value, even when it equals the old
        // one.
        set 
        { 
            ammo = value;
            if (AmmoChangeEvent != null) AmmoChangeEvent(ammo);
        }
    }

    public Ship Owner
    {
        get { return owner; }
        set { owner = value; }
    }

    public bool IsWaitingForShot
    {
        get { return isWaitingForShot; }
        set { isWaitingForShot = value; }
    }

    public AudioSource Audio
    {
        get { return audioS; }
        set { audioS = value; }
    }

    public float Damage
    {
        // The getter applies the multiplier but the setter stores only the base, so with damage 2
        // and multiplier 1.5 reads give 3.
        get { return damage * damageMultiplier; }
        set { damage = value; }
    }
	
	public float DamageMultiplier
    {
        get { return damageMultiplier; }
        set { damageMultiplier = value; }
    }
}
