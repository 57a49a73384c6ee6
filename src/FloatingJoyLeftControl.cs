/*
 * Steers the ship from a floating on-screen joystick on the left. Turning takes the HUD's current
 * joystick horizontal value times sensitivity, while the other actions still forward to the HUD.
 * setHud hides the button set, applies the left layout and enables the left joystick, and it must
 * run before any query.
 */
using UnityEngine;

public class FloatingJoyLeftControl : IControl
{
	protected HUD hud;
	protected float sensitivity = 1.0f;
	private SensitivityHandler onSensitivityEvent;
	
	public FloatingJoyLeftControl() { }
	
	public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("FloatingJoyLeftControl", 0.65f);
	}

	
	public float turning() {
		// Unlike the button schemes, nothing is clamped here, so the result's range follows
		// whatever range Horizontal has. At sensitivity 0.65, a value of 0.5 yields 0.325.
		return hud.CurrentJoystick.Horizontal * sensitivity;
	}
	
	public bool braking() {
		if(hud.braking())
			return true;
		
		return false;
	}
	
	public bool usingNitro() {
		if(hud.usingNitro())
			return true;
		
		return false;
	}

    public float Sensitivity
    {
        get { return sensitivity; }
        set {
            sensitivity = value;
            
                
            PreferencesWrapper.savePropery("FloatingJoyLeftControl",value);

            if (onSensitivityEvent != null)
                onSensitivityEvent(value);
            }
    }

	public bool shield() {
		if(hud.shield())
			return true;
		
		return false;
	}

	public bool quickRespawn() {
		if(Input.GetKeyDown(KeyCode.Return))
			return true;
		
		return false;
	}

	public bool usingMine() {
		if(hud.usingMine())
			return true;
		
		return false;
	}

	public bool usingGun() {
		if(hud.usingGun())
			return true;
		
		return false;
	}

	public bool usingRockets() {
		if(hud.usingRockets())
			return true;
		
		return false;
	}

	public void setHud(HUD hud)
	{
		this.hud = hud;
		hud.buttonShow(false);
		hud.ButtonsOnLeft();
		hud.EnableLeftFloatingJoystick();
	}

    public SensitivityHandler OnSensitivityEvent
    {
        get { return onSensitivityEvent; }
        set { onSensitivityEvent += value; }
    }

    public string Name
    {
        get { return "joyLeft"; }
    }
}
