/*
 * Combines keyboard input with the HUD's controls. Each action is true if its key or the matching
 * HUD control is active. Turning adds the Horizontal axis to the HUD value, clamps the sum to
 * -1..1 and scales it by sensitivity. setHud hides the on-screen buttons and applies the centre
 * layout.
 */
using UnityEngine;

public class KeyboardControl : IControl
{
	protected HUD hud;
	protected float sensitivity = 1.0f;
	private SensitivityHandler onSensitivityEvent;
	
	public KeyboardControl() { }
	
	public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("KeyboardControl", 0.65f);
	}

	
	public float turning() {
		// Example: an axis value of 1 plus a HUD value of 0.5 makes 1.5, which clamps to 1 and
		// gives 0.65 at sensitivity 0.65.
		return Mathf.Clamp(Input.GetAxis("Horizontal") + hud.turning(),-1f,1f) * sensitivity;
	}
	
	public bool braking() {
		// Space, E and F use GetKey and stay true while held. W, S and Q use GetKeyDown and fire
		// once per press.
		if(Input.GetKey(KeyCode.Space) || hud.braking())
			return true;
		
		return false;
	}
	
	public bool usingNitro() {
		if(Input.GetKeyDown(KeyCode.W) || hud.usingNitro())
			return true;
		
		return false;
	}

    public float Sensitivity
    {
        get { return sensitivity; }
        set {
            sensitivity = value;
                

            PreferencesWrapper.savePropery("KeyboardControl", value);

            if (onSensitivityEvent != null)
                onSensitivityEvent(value);
        }
    }

	public bool shield() {
		if(Input.GetKeyDown(KeyCode.S) || hud.shield())
			return true;
		
		return false;
	}

	public bool quickRespawn() {
		if(Input.GetKeyDown(KeyCode.Return))
			return true;
		
		return false;
	}

	public bool usingMine() {
		if(Input.GetKeyDown(KeyCode.Q) || hud.usingMine())
			return true;
		
		return false;
	}

	public bool usingGun() {
		if(Input.GetKey(KeyCode.E) || hud.usingGun())
			return true;
		
		return false;
	}

	public bool usingRockets() {
		if(Input.GetKey(KeyCode.F) || hud.usingRockets())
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
        get { return "keyboard"; }
    }
}
