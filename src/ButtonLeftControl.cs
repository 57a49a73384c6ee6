/*
 * Reads ship input from the HUD's on-screen buttons in the left layout. Actions forward to the
 * HUD, and turning is clamped to -1..1 and then scaled by a sensitivity kept under this class's
 * own preference key. init goes through the Sensitivity setter, so the loaded value is saved back
 * and listeners are notified.
 */
using UnityEngine;

public class ButtonLeftControl : IControl
{
	protected HUD hud;
	protected float sensitivity = 1.0f;
    private SensitivityHandler onSensitivityEvent;
	
	public ButtonLeftControl() { }
	
	public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("ButtonLeftControl", 0.65f);
	}

	
	public float turning() {
		return Mathf.Clamp(hud.turning(),-1f,1f) * sensitivity;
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
        set
        {
            sensitivity = value;


            PreferencesWrapper.savePropery("ButtonLeftControl", value);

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
		// GetKeyDown makes this true only in the frame that Return goes down, not while it is
		// held.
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
		hud.buttonShow(true);
		hud.ButtonsOnLeft();
		hud.DisableFloatingJoysticks();
	}

    public SensitivityHandler OnSensitivityEvent
    {
        get { return onSensitivityEvent; }
        // Assigning adds a subscriber with += rather than replacing one, so assigning the same
        // handler twice makes it run twice per change.
        set { onSensitivityEvent += value; }
    }
    public string Name
    {
        get { return "buttonLeftControl"; }
    }
}
