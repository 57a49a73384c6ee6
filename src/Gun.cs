/*
 * Instant-hit weapon: use damages the aim directly, raises UsedEvent and DealtDamadgeEvent, and
 * credits the owner with a kill. particling runs visual effects for as long as IsWaitingForShot
 * stays true.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

[System.Serializable]
public class Gun : AWeapon, IDestroyer 
{
	private const string weaponName = "gunThe";
	
    public ParticleEmitter[] particles;
    public ParticleSystem[] particleSystems;

    #region IDestroyer Members
    Ship IDestroyer.Owner { get { return Owner; } }
    float IDestroyer.Damage { get { return Damage; } }
    #endregion

    public event System.EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;
    
    public void emitParticles(bool emit)
    {
        foreach (ParticleEmitter p in particles)
        {
            p.emit = emit;
        }
    }

    /// <summary>
    /// Does nothing unless the flag is already set when it starts; once the flag clears, looping is
    /// switched off so the systems end after their current cycle.
    /// </summary>
    public IEnumerator particling()
    {
        if (isWaitingForShot)
        {
            emitParticles(true);
            foreach (var ps in particleSystems.Where(p => !p.isPlaying))
                ps.Play();
            foreach (var ps in particleSystems.Where(p => !p.loop))
                ps.loop = true;

            while (isWaitingForShot)
            {
                yield return null;
            }

            foreach (var ps in particleSystems)
                ps.loop = false;
            emitParticles(false);
        }
    }

    public override void use(IDestructable aim)
    {
        type = WeaponType.MGun;
        playSound();

        if (UsedEvent != null) UsedEvent.Invoke(this);
        if (aim != null)
        {
            // HP is read before damage so that a kill is credited only when this shot moves it
            // from above zero to zero or below.
            int aimHP = aim.HP;
            aim.takeDamage(this);
            if(DealtDamadgeEvent != null)
                DealtDamadgeEvent(this, new DamadgeDealtEventArgs(aim));
            var aimShip = aim is MonoBehaviour ? ((MonoBehaviour)aim).GetComponent<Ship>() : null;
            if (aimHP > 0 && aim.HP <= 0 && Owner != null && aimShip != null)
            {
                Owner.DestroyedEnemyShip(aimShip, weaponName);
            }
        }
    }
}
