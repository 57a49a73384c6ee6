/*
 * Manages a ship's health, armor, shields, aim markers and the destroy-and-respawn cycle. Damage
 * enters through takeDamage, is reduced by armor and written through HP, whose setter raises the
 * health event, updates the health bar and calls destroy when health reaches zero. destroy hides
 * the model, spawns an explosion and schedules the destroyed markers and ShipExplosionFinished by
 * name. After respawnDelayTime it hands over to the RespawnHolder, whose RespawnEvent calls
 * respawn to restore health, meshes and a temporary shield. Shield charges are spent by useShield,
 * and HasShield and IsAimed decide which of the two marker sets is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Energy : MonoBehaviour, IDestructable
{
    public delegate void HealthHandler(int currentHP);
    public delegate void AimingHandler(bool isAimed);
    public delegate void ShieldAmountHandler(int amount);

    public event EventHandler ShipExplosionFinished;

    public HealthHandler OnHealthEvent;
    public ShieldAmountHandler ShieldAmountEvent;
    public AimingHandler AimingEvent;

    public Ship parent;

    public GameObject hitEffect;
    public GameObject shieldEffect;

    public MarkerEffect markers;
    public MarkerEffect shieldMarkers;
   
    public AtlasHealthBar healthBar;

    public ExplosionEffect explosion;
    public GameObject DamageSmokeEffect;
    public ExplosionEffect MineExplosionEffect;
    public ExplosionEffect GunHitEffect;
    public ExplosionEffect RocketHitEffect;

    public Renderer[] DestroyableMeshes;
    public Renderer[] DestroyMarkers;


    /// <summary>
    /// Start overwrites this with maxHealth, so the initializer only matters before Start.
    /// </summary>
    protected int health = 100;

    public int maxHealth = 100;

    public float shieldTime = 5;

    public float respawnShieldTime = 3;

    public RespawnHolder respawns = new RespawnHolder();

    public float respawnDelayTime = 0.75f;

    private bool hasShield;

    private bool isAimed;

    private int shields;

    /// <summary>
    /// Fraction of incoming damage removed, kept in [-1, 1] by ArmorMultiplier; a negative value
    /// increases damage.
    /// </summary>
    protected float armorMultiplier;

    private bool isAimedByPlayer;

    private bool isPlayer;

    public AudioSource alarmAudioSource;
    public AudioClip shieldAudio;
    public AudioClip respawnAudio;

   /// <summary>
   /// While set, takeDamage ignores hits, HP only destroys the ship on a change from nonzero to
   /// zero, and any nonzero HP hides the destroyed markers.
   /// </summary>
   [HideInInspector]
   public bool ForceHPMode;
    public AudioClip[] mGunHits;

    void Start()
    {
		health = maxHealth;
		// respawn runs whenever the RespawnHolder raises RespawnEvent.
		respawns.RespawnEvent += respawn;
    }

    void OnDestroy()
    {

    }

    /// <summary>
    /// Replaces clips with pooled sounds; most lookups take a 2D variant for the player ship and a
    /// positional one otherwise. A slot keeps its previous clip when the pool returns null. parent
    /// must be assigned before this runs.
    /// </summary>
    public void InitAudio()
    {
        AudioClip auClip = null;

        if (parent.isPlayer)
        {
            auClip = PoolManager.Instance.getSound("shields_2d", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("shields", true, 0.0f);
        }
        if (auClip != null)
        {
            shieldAudio=auClip;
        }

        if (parent.isPlayer)
        {
            auClip = PoolManager.Instance.getSound("respawn_2d", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("respawn", true, 0.0f);
        }
        if (auClip != null)
        {
            respawnAudio = auClip;
        }

       
            if (parent.isPlayer)
            {
                auClip = PoolManager.Instance.getSound("warning", true, 0.0f);
            }
            else
            {
                auClip = PoolManager.Instance.getSound("warning_2d", true, 0.0f);
            }
            if (auClip != null)
            {
                alarmAudioSource.clip = auClip;
            }
            alarmAudioSource.volume = 0.4f;
            if (parent.isPlayer)
            {
                alarmAudioSource.pitch = 0.8f;
            }
            alarmAudioSource.volume = 1f;
        

            var auSRocket = RocketHitEffect.GetComponent<AudioSource>();

            if (parent.isPlayer)
            {
                auClip = PoolManager.Instance.getSound("rocket_hit_2d", true, 0.0f);
            }
            else
            {
                auClip = PoolManager.Instance.getSound("rocket_hit", true, 0.0f);
            }
            if (auClip != null)
            {
                auSRocket.clip = auClip;
            }

        // Always four slots; a slot stays null if its lookup fails, and hitting picks one at
        // random.
        mGunHits = new AudioClip[4];

        if (parent.isPlayer)
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_1_2d", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_1", true, 0.0f);
        }
        if (auClip != null)
        {
            mGunHits[0] = auClip;
        }
        if (parent.isPlayer)
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_2_2d", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_2", true, 0.0f);
        }
        if (auClip != null)
        {
            mGunHits[1] = auClip;
        }


        if (parent.isPlayer)
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_3_2d", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_3", true, 0.0f);
        }
        if (auClip != null)
        {
            mGunHits[2] = auClip;
        }

        if (parent.isPlayer)
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_4_2d", true, 0.0f);
        }
        else
        {
            auClip = PoolManager.Instance.getSound("mgun_hit_4", true, 0.0f);
        }
        if (auClip != null)
        {
            mGunHits[3] = auClip;
        }

        markers.InitAudio(parent.isPlayer);
        shieldMarkers.InitAudio(parent.isPlayer);
    }

    /// <summary>
    /// Shows the shield effect and loops its sound for shieldTime seconds, then turns both off only
    /// if the shield is still marked active.
    /// </summary>
    private IEnumerator shielding(float shieldTime)
    {
        if (shieldEffect != null)
        {
            shieldEffect.SetActive(true);
        }
        else
        {
            Debug.LogWarning(string.Format("Ship {0} hasn't got attached shield", transform.name));
        }
        if (GameManager.Instance.settings.IsSoundOn)
            parent.playLoopSound(shieldAudio, PoolManager.Instance.effectsVol);
        yield return new WaitForSeconds(shieldTime);
        if (hasShield)
        {
            if (shieldEffect != null)
            {
                shieldEffect.SetActive(false);
            }
            HasShield = false;
            parent.stopLoopSound(shieldAudio);
        }
    }
	
	/// <summary>
	/// Flashes hitEffect for 0.1 seconds and refreshes the health bar. Gun and rocket hit effects
	/// start only when they are not already playing, so rapid hits do not restart them.
	/// </summary>
	private IEnumerator hitting(IDestroyer destroyer)
	{
		if (hitEffect != null) 
		{
			hitEffect.SetActive(true);
		} 
		else 
		{
			Debug.LogWarning(string.Format("Ship {0} hasn't got attached hit effect", transform.name));
		}

        if (destroyer is Gun && GunHitEffect!=null && !GunHitEffect.isPlaying()
            ) {

            // Random.Range with integer bounds excludes the upper bound, giving an index from 0 to
            // 3.
            AudioClip gclip = mGunHits[UnityEngine.Random.Range(0, mGunHits.Length)];

            GunHitEffect.playOnShip(parent, gclip);
        }
        if (destroyer is Rocket && RocketHitEffect != null && !RocketHitEffect.isPlaying()
            )
        {   
            RocketHitEffect.playOnShip(parent, null);
        }
        if (healthBar != null) 
		{
			// Example: 30 of 100 health gives 0.3.
			healthBar.setHealthPercent((float)health / (float)maxHealth);
        } 
		else 
		{
			Debug.LogWarning(string.Format("Ship {0} hasn't got attached health bar", transform.name));
		}

		yield return new WaitForSeconds(0.1f);

		if (hitEffect != null) 
		{
			hitEffect.SetActive(false);
		} 
	}

    /// <summary>
    /// Turns off both the GameObject and the renderer of each destroyed marker.
    /// </summary>
    private void HideDesroyMarkers()
    {
        foreach (var mesh in DestroyMarkers)
        {
            if (mesh != null)
            {
                mesh.gameObject.SetActive(false);
                mesh.enabled = false;
            }
        }
    }
    /// <summary>
    /// Restores the ship exactly as respawn does but leaves its position unchanged.
    /// </summary>
    public void MultiRespawnHelper(){
        // Goes through HP so the health event and the health bar update.
        HP = maxHealth;
        if (!isPlayer && healthBar != null)
        {
            healthBar.renderer.enabled = true;
        }
        foreach (var mesh in DestroyableMeshes)
        {
            if (mesh != null)
            {
                mesh.enabled = true;
            }
        }
        HideDesroyMarkers();
        parent.playSingleSound(respawnAudio, PoolManager.Instance.effectsVol);
        parent.ShipMovement.engineSoundRestart();
        ActivateShield(respawnShieldTime);
    }
    private void respawn()
    {
        transform.position = respawns.RespawnPosition;
        HP = maxHealth;
        // destroyModel hides the health bar only for AI ships, so only those bars are shown again.
        if (!isPlayer && healthBar != null)
        {
            healthBar.renderer.enabled = true;
        }
        foreach (var mesh in DestroyableMeshes)
        {
            if (mesh != null)
            {
                mesh.enabled = true;
            }
        }
        HideDesroyMarkers();
        parent.playSingleSound(respawnAudio, PoolManager.Instance.effectsVol);
        parent.ShipMovement.engineSoundRestart();
		ActivateShield(respawnShieldTime);
    }

    /// <summary>
    /// HasShield is set before the coroutine starts so the marker sets switch at once.
    /// </summary>
    private void ActivateShield(float shieldTime)
    {
        HasShield = true;
        StartCoroutine(shielding(shieldTime));
    }

    /// <summary>
    /// Needs a stored charge and no active shield; decrementing through Shields raises
    /// ShieldAmountEvent.
    /// </summary>
    public void useShield()
	{
		if( shields > 0  && !hasShield )
		{
			Shields--;
            ActivateShield(shieldTime);
		}
	}

    /// <summary>
    /// Example: damage 40 with armor 0.25 gives 30, and with armor -0.5 gives 60; the int cast
    /// drops the fraction, so 33.9 becomes 33.
    /// </summary>
    private int calculateDamage(float damage)
    {
        return (int)(damage * (1.0f - ArmorMultiplier));
    }

    /// <summary>
    /// While aimed, the setter swaps the normal and shield marker sets; target indicators change
    /// only when the aimer is the player or this is the player ship.
    /// </summary>
    public bool HasShield
    {
        get
        {
            return hasShield;
        }
        set
        {
            hasShield = value;
            if (isAimed)
            {
                markers.showMarker(!value);
                shieldMarkers.showMarker(value);
                if (isAimedByPlayer||isPlayer)
                {
                shieldMarkers.showTarget(value, isAimedByPlayer);
                markers.showTarget(!value, isAimedByPlayer);
                }
            }
        }
    }
    public int Shields
    {
        get { return shields; }
        set
        {
            shields = value;
            if (ShieldAmountEvent != null) 
				ShieldAmountEvent(shields);
        }
    }
    /// <summary>
    /// Returns early on no change, so markers update and AimingEvent fires only on real
    /// transitions. Aiming shows the marker set that matches the shield state; un-aiming clears
    /// both sets.
    /// </summary>
    public bool IsAimed
    {
        get
        {
            return isAimed;
        }
        protected set
        {
			if( isAimed == value )
			{
				return;
			}
			isAimed = value;
			if( value )
			{
                if (HasShield)
                {
                    shieldMarkers.showMarker(value);
                }
                else
                {
                    markers.showMarker(value);
                }
                if ((!HasShield && markers != null) || (HasShield && shieldMarkers != null))
				{

                    if (isAimedByPlayer||isPlayer)
                    {

					        if( HasShield )
					        {
						        shieldMarkers.showTarget(value, isAimedByPlayer);
					        }
					        else
					        {
						        markers.showTarget(value, isAimedByPlayer);
					        }
                        
				    }
				}
            }
			else
			{
                shieldMarkers.showMarker(false);
				markers.showMarker(false);

				shieldMarkers.showTarget(false, isAimedByPlayer);
				markers.showTarget(false, isAimedByPlayer);
			}
			if( AimingEvent != null)
				AimingEvent(isAimed);
        }
    }

    public float ArmorMultiplier { get { return armorMultiplier; } set { armorMultiplier = Mathf.Clamp(value,-1,1); } }

    /// <summary>
    /// The result is clamped to [0, maxHealth]; a negative amount that reaches zero destroys the
    /// ship through HP.
    /// </summary>
    public void addEnergy(int energy)
    {
        HP = Mathf.Clamp(HP + energy, 0, maxHealth);
    }

    public int HP
    {
        get
        {
            return health;
        }
        // Order: store the old value for the ForceHPMode check, notify listeners, update the bar,
        // then decide on destruction. Example in ForceHPMode: 50 to 0 destroys, 0 to 0 does not.
        set
        {
            int temp = health;
            health = value;
            if ( OnHealthEvent != null)
				OnHealthEvent(health);

			if(healthBar != null) 
				healthBar.setHealthPercent((float)health / (float)maxHealth);

            if (health == 0 && (!ForceHPMode||temp!=0))
            {
                destroy();
            }
            if (health != 0 && ForceHPMode)
            {
                HideDesroyMarkers();
            }
        }
    }

    /// <summary>
    /// Hits are ignored while shielded, destroyed or in ForceHPMode. HP is written first, so a
    /// fatal hit runs destroy before the hit events and the hit coroutine.
    /// </summary>
    public void takeDamage(IDestroyer destroyer)
    {
        if (!hasShield && isAimable() && !ForceHPMode)
        {
            // Example: HP 20 with 30 effective damage clamps to 0.
            HP = Mathf.Clamp(HP - calculateDamage(destroyer.Damage), 0, maxHealth);
            if (destroyer is Gun)
            {
                OnWasHitByGun(EventArgs.Empty);
            }
            else if (destroyer is Rocket)
            {
                OnWasHitByRocket(EventArgs.Empty);
            }
            else if (destroyer is Mine || destroyer is TrackMine)
            {
                OnWasHitByMine(EventArgs.Empty);
            }
            // A kill is passed to the destroyer's owner through frag only when that owner exists
            // and is not the player ship.
            if (HP == 0
                && destroyer.Owner != null
                && !destroyer.Owner.isPlayer)
            {
                destroyer.Owner.frag(this);
            }
			StartCoroutine(hitting(destroyer));
            if (destroyer is Mine || destroyer is TrackMine)
            {
                // Each mine hit spawns its own explosion clone, which destroys itself when the
                // effect's completion callback runs.
                var clone = (GameObject)Instantiate(MineExplosionEffect.gameObject, transform.position, transform.rotation);
                clone.GetComponent<ExplosionEffect>().play(() =>
                {
                    Destroy(clone);
                });
            }
        }
    }
    /// <summary>
    /// Called by name from destroyModel after 0.5 seconds; if the ship already has health again,
    /// the markers stay hidden.
    /// </summary>
    public void ShowDestroyedMarkers()
    {
        if (HP != 0)
        {
            return;
        }

        foreach (var mesh in DestroyMarkers)
        {
            if (mesh != null)
            {
                mesh.gameObject.SetActive(true);
                mesh.enabled = true;
            }
        }
    }
    /// <summary>
    /// Invoke looks methods up by string, so renaming ShowDestroyedMarkers or ExplosionEnded stops
    /// them being called without a compile error.
    /// </summary>
    public void destroyModel()
    {
        foreach (var mesh in DestroyableMeshes)
        {
            if (mesh != null)
            {
                mesh.enabled = false;
            }
        }
        
        Invoke("ShowDestroyedMarkers", 0.5f);
        if (!isPlayer && healthBar != null)
        {
            healthBar.renderer.enabled = false;
        }
        // The pool can return null, in which case no explosion plays.
        var explosion = PoolManager.Instance.spawnEffect("explosion");
        if (explosion != null)
        {
            explosion.transform.position = transform.position;
            explosion.transform.rotation = transform.rotation;
            explosion.play();
        }
        Invoke("ExplosionEnded", 1);
    }
    public void destroy()
    {
        destroyModel();
        parent.stopEngineSound();

        // respawns records the death position before the delayed respawn starts.
        respawns.destroy(transform.position);
        StartCoroutine(delayRespawn());
        
    }
	
	private IEnumerator delayRespawn()
	{
        yield return new WaitForSeconds(respawnDelayTime);

        // The ChinaF2P build with no multiplayer uses chinaRespawn for the player ship. All
        // other cases run the respawn coroutine.
        if (!GameManager.Instance.multiplayer.IsActive &&
            GameManager.Instance.GameDeployType == GameType.ChinaF2P &&
            null != GetComponent<PlayerShip>())
        {
            respawns.chinaRespawn();
        }
        else
        {
            StartCoroutine(respawns.respawning());
        }
	}

    /// <summary>
    /// Raises ShipExplosionFinished one second after destroyModel.
    /// </summary>
    private void ExplosionEnded()
    {
        OnShipExplosionFinished(EventArgs.Empty);
    }

    public void aim(Ship aimer, bool isAimed)
    {
        // The aimer's player flag is stored before the early exit, since the IsAimed setter reads
        // it.
        isAimedByPlayer = aimer.ShipEnergy.isPlayer;
        // A destroyed ship is always un-aimed, whatever was requested.
        if(respawns.IsDestroyed)
        {
            IsAimed = false;
            return;
        }
        if (IsAimed != isAimed)
            IsAimed = isAimed;
    }

    public bool IsPlayer
    {
        get
        {
            return isPlayer;
        }
        set
        {
            isPlayer = value;
        }
    }

    public Transform getTransform()
    {
        if (this.gameObject == null || this.gameObject.transform == null)
            return null;
        return transform;
    }

    public bool isAimable()
    {
        // Unity's bool conversion of this is false once the component has been destroyed.
        return !respawns.IsDestroyed && this;
    }

    protected virtual void OnShipExplosionFinished(EventArgs e)
    {
        // Copying the delegate first means an unsubscribe between the null check and the call
        // cannot cause a null invocation.
        EventHandler temp = ShipExplosionFinished;
        if (temp != null)
        {
            temp(this, e);
        }
    }


    public event EventHandler WasHitByGun;

    public event EventHandler WasHitByRocket;

    public event EventHandler WasHitByMine;

    /// <summary>
    /// Same copy-then-invoke pattern for the three hit events raised by takeDamage.
    /// </summary>
    protected virtual void OnWasHitByGun(EventArgs e)
    {
        EventHandler temp = WasHitByGun;
        if (temp != null)
        {
            temp(this, e);
        }
    }
    protected virtual void OnWasHitByRocket(EventArgs e)
    {
        EventHandler temp = WasHitByRocket;
        if (temp != null)
        {
            temp(this, e);
        }
    }
    protected virtual void OnWasHitByMine(EventArgs e)
    {
        EventHandler temp = WasHitByMine;
        if (temp != null)
        {
            temp(this, e);
        }
    }
}
