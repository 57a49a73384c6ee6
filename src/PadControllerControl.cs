/*
 * Maps a generic gamepad and the HUD's controls to ship input, with sensitivity kept under the pad
 * key. Turning combines the Horizontal and D-pad Horizontal axes. The right stick and D-pad
 * vertical axes brake or boost beyond ±0.5, and the analog triggers fire the gun or rockets beyond
 * 0.5. Numbered joystick buttons cover the remaining actions.
 */
using UnityEngine;

public class PadControllerControl : IControl
{
	protected HUD hud;
	protected float sensitivity = 1.0f;
    private SensitivityHandler onSensitivityEvent;
	
	public PadControllerControl() { }
	
	public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("PadControl", 0.75f);
	}

	
	public float turning()
    {
        // Each axis is added to the HUD value, clamped and scaled on its own, and the two terms
        // are then summed; Max over the one-element array returns that sum. Example: stick 0.5,
        // D-pad 0 and HUD 0 at sensitivity 0.75 give 0.375 + 0 = 0.375.
        return Mathf.Max(new float[] { Mathf.Clamp(Input.GetAxis("Horizontal") + hud.turning(), -1f, 1f) * sensitivity + 
            Mathf.Clamp(Input.GetAxis("D-Pad Horizontal") + hud.turning(), -1f, 1f) * sensitivity}); 
	}
	
	public bool braking() {
		if(hud.braking() ||
		   Input.GetAxis("Right Vertical") < -0.5f ||
		   Input.GetAxis("D-Pad Vertical") < -0.5f)
			return true;
		
		return false;
	}
	
	public bool usingNitro() {
		if(hud.usingNitro() || Input.GetAxis("Right Vertical") > 0.5f ||
		   Input.GetAxis("D-Pad Vertical") > 0.5f)
			return true;
		
		return false;
	}

    public float Sensitivity
    {
        get { return sensitivity; }
        set
        {
            sensitivity = value;


            PreferencesWrapper.savePropery("PadControl", value);

            if (onSensitivityEvent != null)
                onSensitivityEvent(value);
        }
    }

	public bool shield() {
		if(hud.shield() ||
		   Input.GetKeyDown(KeyCode.JoystickButton1) ||
			  Input.GetKeyDown(KeyCode.JoystickButton5))
			return true;
		
		return false;
	}

	public bool quickRespawn() {
		// Buttons 0 to 3 also drive other actions, so one press of button 1 can request both quick
		// respawn and shield in the same frame.
		if(Input.GetKeyDown(KeyCode.JoystickButton0) ||
		   Input.GetKeyDown(KeyCode.JoystickButton1) || 
		   Input.GetKeyDown(KeyCode.JoystickButton2) ||
		   Input.GetKeyDown(KeyCode.JoystickButton3))
			return true;
		
		return false;
	}

	public bool usingMine() {
		if(hud.usingMine() ||
		 Input.GetKeyDown(KeyCode.JoystickButton0) ||
		   Input.GetKeyDown(KeyCode.JoystickButton6))
			return true;
		
		return false;
	}

	public bool usingGun() {
		if(hud.usingGun() || 
		   Input.GetAxis("Right Trigger") > 0.5f ||
		   Input.GetKey(KeyCode.JoystickButton2))
			return true;
		
		return false;
	}

	public bool usingRockets() {
		if(hud.usingRockets() || 
		   Input.GetKeyDown(KeyCode.JoystickButton3) ||
		   Input.GetAxis("Left Trigger") > 0.5f)
			return true;
		
		return false;
	}

	public void setHud(HUD hud)
	{
		this.hud = hud;
		hud.buttonShow(false);
		hud.ButtonsOnCenter();
		hud.DisableFloatingJoysticks();
	}

    public SensitivityHandler OnSensitivityEvent
    {
        get { return onSensitivityEvent; }
        set { onSensitivityEvent += value; }
    }

    public string Name
    {
        get { return "gamepad"; }
    }
}
