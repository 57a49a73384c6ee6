/*
 * Merges HUD controls, Unity joystick buttons and Moga_Input readings into ship input; the Moga
 * readings are used only when a Moga controller manager exists in the scene. init loads
 * sensitivity and looks up the manager. If the manager holds a controller, init registers this
 * scheme in the game settings' control list, selects it and shows a splash. Every Moga read is
 * gated by hasMogaController, which init sets only after confirming that both the manager and its
 * controller are non-null.
 */
using UnityEngine;

public class MogaAndroidControl : IControl
{
	protected HUD hud;
	protected float sensitivity = 1.0f;
	private SensitivityHandler onSensitivityEvent;

    /// <summary>
    /// Guards each Moga_Input call; while this is false, mogaControllerManager may be null and must
    /// not be dereferenced.
    /// </summary>
    private bool hasMogaController = false;
    private Moga_Controller mogaController;
    Moga_ControllerManager mogaControllerManager;

    private bool _connected;
    /// <summary>
    /// Setting this keeps the settings' control list in step. Connecting adds this scheme once,
    /// guarded by Contains, and makes it current; disconnecting removes it.
    /// </summary>
    private bool Connected
    {
        get { return _connected; }
        set
        {
            _connected = value;
            
            if (_connected && !GameManager.Instance.settings.controls.Contains(this))
            {
                GameManager.Instance.settings.controls.Add(this);
                GameManager.Instance.settings.CurrentControl = GameManager.Instance.settings.controls.IndexOf(this);               
            }
            else if (!_connected && GameManager.Instance.settings.controls.Contains(this))
            {
                GameManager.Instance.settings.controls.Remove(this);
                // If the current index now points past the end of the list, it falls back to 0.
                // For example, with three controls and index 2, removal leaves Count 2; since 1 <
                // 2, the index becomes 0.
                if (GameManager.Instance.settings.controls.Count - 1 < GameManager.Instance.settings.CurrentControl)
                {
                    GameManager.Instance.settings.CurrentControl = 0;
                }
            }
        }
    }

	public void init()
    {
        Sensitivity = PreferencesWrapper.loadFloatPropery("MogaAndroidPadControl", 0.75f);
        // Without a manager, or with a manager that has no controller, the scheme stays usable
        // through the HUD and joystick buttons only.
        mogaControllerManager = (Moga_ControllerManager)GameObject.FindObjectOfType(typeof(Moga_ControllerManager));
        if (null != mogaControllerManager && mogaControllerManager.sMogaController != null)
        {
            hasMogaController = true;
            mogaController = mogaControllerManager.sMogaController;
            this.Connected = true;

            // SendMessage invokes a method named ShowSplash on the splash screen's object by name.
            this.mogaControllerManager.SplashScreen.SendMessage("ShowSplash");
        }
	}

	
	public float turning() {
        
		float dir = hud.turning() + Input.GetAxis("Horizontal");
        if (hasMogaController)
        {   
            dir += Moga_Input.GetAxis(mogaControllerManager.p1AxisHorizontal);
        } 

		// Up to three sources are summed and clamped before scaling. For example, HUD 0, stick 0.6
		// and Moga 0.7 give 1.3, which clamps to 1.
		return Mathf.Clamp(dir,-1f,1f) * sensitivity;
	}
	
	public bool braking() {
		bool isbraking = hud.braking() ||
		   (Input.GetKey(KeyCode.JoystickButton6));
        if (hasMogaController)
        {
            // |= keeps any earlier true value; a Moga D-pad down press or a look-stick value below
            // -0.5 also brakes.
            isbraking |= Moga_Input.GetKey(mogaControllerManager.p1ButtonDPadDown) ||
                 Moga_Input.GetAxis(mogaControllerManager.p1AxisLookVertical) < -0.5f;
        }
		return isbraking;
	}
	
	public bool usingNitro() {
		bool isusing = hud.usingNitro() ||
		   (Input.GetKey(KeyCode.JoystickButton4));
        if (hasMogaController)
        {
            isusing |=  Moga_Input.GetKey(mogaControllerManager.p1ButtonDPadUp) ||
                 Moga_Input.GetAxis(mogaControllerManager.p1AxisLookVertical) > 0.5f;
        }
		return isusing;
	}

    public float Sensitivity
    {
        get { return sensitivity; }
        set
        {
            sensitivity = value;


            PreferencesWrapper.savePropery("MogaAndroidPadControl", value);

            if (onSensitivityEvent != null)
                onSensitivityEvent(value);
        }
    }

	public bool shield() {
        bool isshield = hud.shield() ||
		   (Input.GetKeyDown(KeyCode.JoystickButton8)) ||
		   (Input.GetKey(KeyCode.JoystickButton12));
        if (hasMogaController)
        {
            // The Moga shield, mine, gun and rocket buttons use GetKeyDown, so they register once
            // per press, even where the matching joystick button is read while held.
            isshield |= Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonY) ||
                 Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonL1);
        }
        return isshield;
	}

	public bool quickRespawn() {
        // Only Unity joystick buttons 0 to 3 count here; neither the HUD nor the Moga controller
        // is read.
        bool isquickrespawn = (Input.GetKeyDown(KeyCode.JoystickButton0)) ||
		   (Input.GetKeyDown(KeyCode.JoystickButton1)) || 
		   (Input.GetKeyDown(KeyCode.JoystickButton2)) ||
		   (Input.GetKeyDown(KeyCode.JoystickButton3));
		return isquickrespawn;
	}

	public bool usingMine() {
        bool isusingmine = hud.usingMine() ||
		   (Input.GetKeyDown(KeyCode.JoystickButton9)) || 
		   (Input.GetKey(KeyCode.JoystickButton15))  ;
        if (hasMogaController)
        {
            isusingmine |= Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonR1) ||
                 Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonX);
        }  
		return isusingmine;
	}

	public bool usingGun() {
        bool isusinggun = hud.usingGun() || 
		   (Input.GetKey(KeyCode.JoystickButton11))||
		   (Input.GetKey(KeyCode.JoystickButton14));
        if (hasMogaController)
        {
            isusinggun |= Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonR2) ||
                 Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonA);
        } 
		return isusinggun;
	}

	public bool usingRockets() {
        bool isusingrockets =  hud.usingRockets() || 
		   (Input.GetKeyDown(KeyCode.JoystickButton10)) ||
		   (Input.GetKey(KeyCode.JoystickButton13))       ;
        if (hasMogaController)
        {
            isusingrockets |= Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonL2) ||
                 Moga_Input.GetKeyDown(mogaControllerManager.p1ButtonB);
        }
		return isusingrockets;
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
