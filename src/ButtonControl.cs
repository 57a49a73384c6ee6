/*
 * Turns the HUD's on-screen buttons into ship input. Action queries forward to the stored hud, and
 * turning clamps the HUD value to -1..1 and scales it by a persisted sensitivity. Quick respawn
 * reads the Return key instead. setHud must run before any HUD-backed query, because each of them
 * dereferences hud.
 */
using UnityEngine;

public class ButtonControl : IControl
{
	protected HUD hud;
	/// <summary>
	/// Stays 1.0 until init loads the stored value through the Sensitivity setter.
	/// </summary>
	protected float sensitivity = 1.0f;

	private SensitivityHandler onSensitivityEvent;
	
	public ButtonControl() { }
	
	public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("ButtonControl",0.65f);
	}

	
	public float turning() {
		// Example: a HUD turning of 1.4 with sensitivity 0.65 clamps to 1 and returns 0.65.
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
        set { sensitivity = value;
        PreferencesWrapper.savePropery("ButtonControl", value);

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
		hud.buttonShow(true);
		hud.DisableFloatingJoysticks();
	}

    public SensitivityHandler OnSensitivityEvent
    {
        get { return onSensitivityEvent; }
        set { onSensitivityEvent += value; }
    }

    public string Name
    {
        get { return "buttonControl"; }
    }
}
