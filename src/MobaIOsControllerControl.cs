/*
 * Merges a hardware gamepad with the HUD's controls into ship input. Turning sums the main
 * horizontal axis, a separate D-pad axis and the HUD value, then clamps and scales the result. The
 * right stick's vertical axis works as brake or nitro beyond ±0.5, and the other actions OR
 * specific joystick buttons with the HUD. The iOS listener creates and initialises this scheme,
 * and it adds the scheme to the settings' control list while a pad is connected.
 */
using UnityEngine;

public class MobaIOsControllerControl : IControl
{
	protected HUD hud;
	protected float sensitivity = 1.0f;
    private SensitivityHandler onSensitivityEvent;
	
	public MobaIOsControllerControl() { }
	
	public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("MobaIOsPadControl", 0.75f);
	}

	
	public float turning() {
		// Example: Horizontal 0.8, D-pad 1 and HUD 0 sum to 1.8, which clamps to 1 and gives 0.75
		// at sensitivity 0.75.
		return Mathf.Clamp(Input.GetAxis("Horizontal") + Input.GetAxis("Moga D-Pad Horizontal") + hud.turning(),-1f,1f) * sensitivity;
	}
	
	public bool braking() {
		if(hud.braking() || 
			Input.GetAxis("Right Vertical Moga") < -0.5f ||
		   (Input.GetKey(KeyCode.JoystickButton6)))
			return true;
		
		return false;
	}
	
	public bool usingNitro() {
		if(hud.usingNitro() || Input.GetAxis("Right Vertical Moga") > 0.5f ||
		   (Input.GetKey(KeyCode.JoystickButton4)))
			return true;
		
		return false;
	}

    public float Sensitivity
    {
        get { return sensitivity; }
        set
        {
            sensitivity = value;


            PreferencesWrapper.savePropery("MobaIOsPadControl", value);

            if (onSensitivityEvent != null)
                onSensitivityEvent(value);
        }
    }

	public bool shield() {
		// Button 8 triggers once per press, while button 12 keeps the shield request true for as
		// long as it is held.
		if(hud.shield() ||
		   (Input.GetKeyDown(KeyCode.JoystickButton8)) ||
		   (Input.GetKey(KeyCode.JoystickButton12)))
			return true;
		
		return false;
	}

	public bool quickRespawn() {
		// The HUD is not consulted here; a press of any of buttons 0 to 3 in this frame counts.
		if((Input.GetKeyDown(KeyCode.JoystickButton0)) ||
		   (Input.GetKeyDown(KeyCode.JoystickButton1)) || 
		   (Input.GetKeyDown(KeyCode.JoystickButton2)) ||
		   (Input.GetKeyDown(KeyCode.JoystickButton3)) )
			return true;
		
		return false;
	}

	public bool usingMine() {
		if(hud.usingMine() ||
		   (Input.GetKeyDown(KeyCode.JoystickButton9)) || 
		   (Input.GetKey(KeyCode.JoystickButton15)))
			return true;
		
		return false;
	}

	public bool usingGun() {
		if(hud.usingGun() || 
		   (Input.GetKey(KeyCode.JoystickButton11))||
		   (Input.GetKey(KeyCode.JoystickButton14)))
			return true;
		
		return false;
	}

	public bool usingRockets() {
		if(hud.usingRockets() || 
		   (Input.GetKeyDown(KeyCode.JoystickButton10)) ||
		   (Input.GetKey(KeyCode.JoystickButton13)))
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
