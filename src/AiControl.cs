/*
 * Drives an AI ship by reacting to its events rather than polling: the constructor subscribes to
 * aiming, target and nitro events, and the handlers set the flags that the IControl queries
 * return. Braking, mines and quick respawn are never requested, and setHud does nothing.
 */
using UnityEngine;

public class AiControl : IControl {
	
	SensitivityHandler onSensitivityEvent;
	
	public float sensitivity = 1f;
	
	private bool useShield;
	private bool useGun;
	private bool useRockets;
	private Ship ship;
	
	private float turn = 0;

	// constructor
	public AiControl(Ship ship){
	sensitivity = 0.5f;
	this.ship = ship;
	
	// Randomizes steering correction per ship, e.g. a base of 20 yields a value between 15 and 25.
	ship.ShipMovement.CorrectionMultiplier = GameManager.Instance.aiCorrectionMultiplier + Random.Range( -5f, 5f );
		
	ship.ShipEnergy.AimingEvent += checkShield;
	ship.ShipFight.OnAimEvent += checkAim;
	// Both a nitro count change and a movement mode change re-check nitro, so nitro fires as soon
	// as the ship is in NORMAL mode with nitros left.
	ship.ShipMovement.mode.NitroAmountEvent += delegate(int amount) {
		checkNitro();				
	};
	ship.ShipMovement.mode.MovementChangeEvent += delegate( MovementSpeedMode.MovementType movement) { 
		checkNitro();				
	};					
		
	}//END ############################################ constructor
	
	
	public void init() {
	}
	public float turning() {
		return turn;
	}
	public bool braking() {
		return false;
	}
	public bool usingNitro() {
		return false;
	}

	public float Sensitivity
	{
		get {return sensitivity;}
		set 
		{
			sensitivity = value;
			if(onSensitivityEvent != null){
				onSensitivityEvent(value);
			}
		}
	}
	
	public bool shield() {
		return useShield;
	}
	
	public bool quickRespawn() {
		return false;
	}
	
	public bool usingMine (){
		return false;
	}
	
	public bool usingGun() {
		return useGun;
	}
	
	public bool usingRockets() {		
		return useRockets;
	}
	
	public void setHud (HUD hud) {		
	}
	
	public string Name
	{
		get { return "AI"; }
	}
	
	public void checkShield(bool isAimed) {
		// Shield is held only while the ship is aimed at and has shields remaining.
		if ( isAimed && ship.ShipEnergy.Shields > 0) {
			useShield = true;
		} else {
			useShield = false;
		}		

		
	}

	public void checkAim(IDestructable aim)
	{
		// Rockets take priority over the gun; if the target is aimable but both are out of ammo,
		// the flags keep their previous values.
		if (aim != null && aim.isAimable())
		{
			if (ship.ShipFight.rockets.Ammo > 0)
			{
				useGun = false;
				useRockets = true;
			}
			else if (ship.ShipFight.gun.Ammo > 0)
			{
				useGun = true;
				useRockets = false;
			}
		}
		else
		{
			useGun = false;
			useRockets = false;
		}
	}
		
	public SensitivityHandler OnSensitivityEvent
	{
		get {return onSensitivityEvent;}
		set {onSensitivityEvent += value;}
	}

	void checkNitro() {
		if ( ship.ShipMovement.mode.MType == MovementSpeedMode.MovementType.NORMAL && ship.ShipMovement.mode.Nitros > 0) {
			ship.ShipMovement.nitro();
		}				
	}
}
