using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mine hurts ships that touch it and can itself be shot; it keeps the ships aiming at it so
/// their aim can be cleared when it goes.
/// </summary>
public class TrackMine : ABonus, IDestroyer, IDestructable {
	private bool hiding;
	public int damage = 50;
	private List<Ship> aimers = new List<Ship>();
	
	public event System.EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;
	
	
	void OnCollisionEnter( Collision other ) {
		// This overwrites the inherited ship field, so execute works on whichever ship hit the
		// mine last.
		ship = other.transform.GetComponent<Ship>();
		if (ship != null)
		{     
			OnBonusTakenEvent(new BonusTakenEventArgs(ship));
			execute();	
			destroy();
		}
	}
	

	
	// enemies can aim on mine till mine exisits
	#region Overrides
	
	private void ClearAim( Ship aimer )
	{
		// LastAimed is also reset, in case the aiming list still points here.
		aimer.ShipFight.aiming.RemoveFromAim( this );
		aimer.ShipFight.LastAimed = null; // brute force
	}

	public override void execute () {
		// Ships without energy take no damage but still set off the mine.
		if(ship.ShipEnergy != null){
			ship.ShipEnergy.takeDamage(this);
		}
	}//END ############################################# execute 	
	
	public override void hide()
	{
		// While hiding, aim calls from ClearAim or other ships must not change the list being
		// walked.
		hiding = true;
		
		foreach( Ship aimer in aimers )
		{
			ClearAim( aimer );
		}
		// The list is emptied so a mine reused from the pool starts with no aimers.
		aimers.Clear();
		
		base.hide();

		hiding = false;
	}
	
	#endregion
	
	#region IDestroyer implementation
	/// <summary>
	/// A mine that is already inactive is ignored, so a second hit does not play the explosion
	/// again.
	/// </summary>
	public void takeDamage (IDestroyer damager) {
		// only call destroyEffect etc if mine is not already destroyed, otherwise play "repeated" destroy animation many times
		if(gameObject.activeSelf)
		{
			// Only kills made by the player count toward the Sapper achievement.
			if(damager.Owner == GameManager.Instance.CurrentModel.RaceRules.Player)
			{
				GameManager.Instance.AchievementManager.Sapper.Destroyed++;
			}
			
			destroy();
		}
	}//END ############################################## takeDamadge
	
	public void takeDamage (AWeapon weapon) {
		// only call destroyEffect etc if mine is not already destroyed, otherwise play "repeated" destroy animation many times
		if(gameObject.activeSelf) {
			if(weapon.Owner == GameManager.Instance.CurrentModel.RaceRules.Player)
			{
				GameManager.Instance.AchievementManager.Sapper.Destroyed++;				
			}
			
			destroy();
		}
	}//END ############################################## takeDamadge
	
	public void addEnergy (int energy) {
		// no energy when destroy bullet ;)
	}
	
	public void destroy () {
		AEffect e = PoolManager.Instance.spawnEffect("explosion");
		if(e != null) {
			e.transform.position = transform.position;
			e.transform.rotation = transform.rotation;
			e.play();
		}	
		hide();
	}//END ################################################# destroyEffect
    
	/// <summary>
	/// Adds or removes a ship as aimer. During hide, a new aimer is turned away at once rather than
	/// added.
	/// </summary>
	public void aim (Ship _aimer, bool isAimed)
	{
		if(!hiding)
		{
			if(isAimed && !aimers.Contains(_aimer))
				aimers.Add(_aimer);
			
			if(!isAimed && aimers.Contains(_aimer))
				aimers.Remove(_aimer);
		}
		else
		{
			if(isAimed && !aimers.Contains(_aimer))
			{
				ClearAim(_aimer);
			}
		}
	}

	public int HP {
        get {
		    // The mine has no health; any hit destroys it.
		    return 0;
        }
	}
	
	public Transform getTransform () {
		return transform;
	}//END ############################################ getTransform
	
	public bool isAimable () {
		return gameObject.activeSelf;
	}//END ####################################################### isAimable
			
	public Ship Owner{
		get{
			// No owner, so damage from a mine never counts as coming from a ship.
			return null;
		}
	}
	
	public float Damage {
		get {
			return damage;
		}
	}
	#endregion
}
