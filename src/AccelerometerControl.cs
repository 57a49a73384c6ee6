/*
 * Turns device tilt into steering and passes braking, nitro, shield, mine, gun and rocket input
 * through from the on-screen HUD; quick respawn is never requested. init loads the stored
 * sensitivity, and setHud must be called before any HUD-backed query, since those read the hud
 * field.
 */
using UnityEngine;

public class AccelerometerControl : IControl {
	
	private const float SENSITIVITY_MULTIP = 2f;
	
	protected HUD hud;
	
	protected float sensitivity = 1f;
	SensitivityHandler onSensitivityEvent;

	public AccelerometerControl (){
	}

	public void init() {
		// Goes through the Sensitivity setter, so the loaded value (default 0.65) is saved back
		// and listeners are notified.
		Sensitivity = PreferencesWrapper.loadFloatPropery("AccelerometerControl", 0.65f);
	}

	public float turning() {
		bool flip = Screen.orientation == ScreenOrientation.LandscapeLeft;
		float mul = flip ? 1 : 1;
		
		// Example: tilt x = 0.5 with sensitivity 0.65 gives 0.5 * 0.65 * 2 = 0.65.
		return mul * Input.acceleration.x * sensitivity * SENSITIVITY_MULTIP; // hack, Input.acceleartion.x ~ (-0.51 - 0.51)
	}

	public bool braking() {
		if ( hud.braking() ) return true;
		return false;
	}
	
	public bool usingNitro() {
		if ( hud.usingNitro() ) return true;
		return false;
	}
		
	public bool shield() {
		if ( hud.shield() ) return true;
		return false;
	}
	
	public bool quickRespawn() {
		return false;
	}
	
	public float Sensitivity
	{
		get{
			return sensitivity;
		}
		set{
			sensitivity = value;
			PreferencesWrapper.savePropery("AccelerometerControl", value);
			if(onSensitivityEvent != null){
				onSensitivityEvent(value);
			}
		}
	}
	
	public bool usingMine(){
		if(hud.usingMine()){
			return true;
		}
		return false;
	}
	
	public bool usingGun(){
		if(hud.usingGun()){
			return true;
		}
		return false;
	}
	
	public bool usingRockets(){
		if(hud.usingRockets()){
			return true;
		}
		return false;
	}
	
	
	public void setHud(HUD hud){
		this.hud = hud;
		hud.buttonShow(false);
		hud.ButtonsOnCenter();
		hud.DisableFloatingJoysticks();
	}

	public SensitivityHandler OnSensitivityEvent
	{
		get {return onSensitivityEvent;}
		// Assigning adds the handler to the existing ones rather than replacing them.
		set {onSensitivityEvent += value;}
	}

	public string Name {
		get {
			return "accelerometer";
		}
	}
}
