/*
 * Routes the ship's firing requests to its gun, rocket launcher and mine launcher, and keeps a
 * target chosen by the aiming component. Start gives each weapon the Ship found on this object,
 * then starts a loop that polls the aim every quarter second. That loop marks a new target and
 * releases the old one through LastAimed. Each fire request runs a coroutine that checks cooldown,
 * the weapon's own shot delay, ammo and race time, then spends one ammo and fires at the current
 * target.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

/**
 * Holds all weapons that can be used by player.
 */
public class Fight : MonoBehaviour {
	public delegate void AimHandler(IDestructable aim);
	public AimHandler OnAimEvent;

	/**
	 * Weapons aviable for player.
	 */
	// On front
	public Gun gun;

	// On left and right
	public RocketLauncher rockets;
	// On back
	public MineLauncher mines;

	public AimSystem aiming;

	/// <summary>
	/// Read only by shot, so cooldownOnWeapons blocks the gun and rockets but never the mines.
	/// </summary>
	private bool isCooldown = false;
	public float startCooldown = 5f;

	private IDestructable lastAimed;

	private Ship _owner;

	public Ship parent;

	/**
	* Attacked by player?
	*/
	private bool aimedByPlayer = false;

	public bool AimedByPlayer {
		get {
			return aimedByPlayer;
		}
		set {
			this.aimedByPlayer = value;
		}
	}

	public bool IsCooldown {
		get {
			return isCooldown;
		}
	}

	void Start() {		
		rockets.AimedByPlayer = aimedByPlayer;
		// Must run before any shot or drop coroutine, because both read _owner.Stats.
		FindAndSetOwner();
		StartCoroutine(aimEnemy());
	}
	
	/// <summary>
	/// Picks the clip name with the _2d suffix when parent is the player and the plain name
	/// otherwise. A null clip from the pool leaves the weapon's existing sound in place.
	/// </summary>
	public void InitAudio() {
		AudioClip gunSound = null;
		if(parent.isPlayer) {
			gunSound = PoolManager.Instance.getSound("mgun_2d", true, 0);
		} else {
			gunSound = PoolManager.Instance.getSound("mgun", true, 0);
		}
		if(gunSound != null) gun.sound = gunSound;

		AudioClip rocketSound = null;
		if(parent.isPlayer) {
			rocketSound = PoolManager.Instance.getSound("rocket_lunch_2d", true, 0);
		} else {
			rocketSound = PoolManager.Instance.getSound("rocket_lunch", true, 0);
		}
		if(rocketSound != null) rockets.sound = rocketSound;

		AudioClip mineSound = null;
		if(parent.isPlayer) {
			mineSound = PoolManager.Instance.getSound("mine_drop_2d", true, 0);
		} else {
			mineSound = PoolManager.Instance.getSound("mine_drop", true, 0);
		}
		if(mineSound != null) mines.sound = mineSound;
	}

	public void FindAndSetOwner() {
		_owner = transform.GetComponent<Ship>();
		gun.Owner = _owner;
		rockets.Owner = _owner;
		mines.Owner = _owner;
	}

	public void shoot() {
		StartCoroutine(shot(gun));
		// The particle coroutine starts even when shot refuses to fire.
		StartCoroutine(gun.particling());
	}

	public void launchRocket() {
		StartCoroutine(shot(rockets));
	}

	public void dropMine() {
		StartCoroutine(drop(mines));
	}

	/// <summary>
	/// Blocks shooting for startCooldown seconds.
	/// </summary>
	public void cooldownOnWeapons() {
		
		StartCoroutine(cooldowning());
		
	}
	
	private IEnumerator cooldowning()  {
		isCooldown = true;
		yield return new WaitForSeconds(startCooldown);
		isCooldown = false;
	}
	
	/**
	 * Shooting behavior after invoking.
	 * Prevents shooting during cooldown and before the allowed fire time.
	 */
	private IEnumerator shot(AWeapon weapon) {		
		// IsWaitingForShot is set before use, so a second request during shotDelay is rejected.
		// For example, with Ammo 1 the first call fires and leaves Ammo at 0, and later calls do
		// nothing.
		if(!isCooldown && !(weapon.IsWaitingForShot) && weapon.Ammo > 0  && this._owner.Stats.TotalTime > GameManager.Instance.CurrentModel.DontFireTime) { 
			weapon.IsWaitingForShot = true;
			weapon.Ammo--;
			weapon.use(lastAimed);
			// Waiting for fire rate(delay)
			yield return new WaitForSeconds(weapon.shotDelay);
			weapon.IsWaitingForShot = false;
		}
		yield return null;
	}	

	/// <summary>
	/// Same gate as shot except that the shared cooldown flag is not checked.
	/// </summary>
	private IEnumerator drop(AWeapon weapon) {		
		if(!(weapon.IsWaitingForShot) && weapon.Ammo > 0  && this._owner.Stats.TotalTime > GameManager.Instance.CurrentModel.DontFireTime) { 
			weapon.IsWaitingForShot = true;
			weapon.Ammo--;
			weapon.use(lastAimed);
			// Waiting for fire rate(delay)
			yield return new WaitForSeconds(weapon.shotDelay);
			weapon.IsWaitingForShot = false;
		}
		yield return null;
	}	

	/**
	 * Getting actual aiming point from AimSystem
	 */
	private IEnumerator aimEnemy() {
		while(true) {
			// Mine ammo is not considered, so a ship holding only mines keeps no target.
			if(gun.Ammo > 0 || rockets.Ammo > 0) {
				IDestructable current = aiming.getCurrentAim();
				// A target is marked with aim(true) only once, when it first differs from the
				// stored one.
				if(current != LastAimed) {
					// While this object's rigidbody is kinematic, no target is taken and any
					// stored one is released.
					if(current != null && current.isAimable() && !this.rigidbody.isKinematic) {
						LastAimed = current;
						LastAimed.aim(_owner, true);
					} else {
						LastAimed = null;
					}
				}
			} else {
					if(LastAimed != null) {
						LastAimed = null;
					}
				}
			// Raised on every tick, even when the target has not changed.
			if(OnAimEvent != null)
				OnAimEvent(LastAimed);			
			yield return new WaitForSeconds(0.25f);
		}
	}

	public IDestructable LastAimed {				   
		// The setter always releases the previous target first, so assigning null clears the mark.
		set {
			if(lastAimed != null) {
				lastAimed.aim(_owner, false);
			}

			lastAimed = value;			
		}

		get {
			return lastAimed;
		}
	}
}
