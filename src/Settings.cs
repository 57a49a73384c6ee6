/*
 * Holds player preferences and persists them through PreferencesWrapper. Each public setter stores
 * the value, writes it under a fixed key and then calls its delegate or event so listeners can
 * react. init loads every value and builds the control list for the running platform, and must run
 * before CurrentControlScheme is read. Temporary mute and vibration flags overlay the saved
 * switches without being saved, so the Is... getters give the effective state and the
 * IsPermanent... getters the saved one. ControlScheme keeps one sensitivity under its own name
 * key; DifficultLevel is plain serialized data.
 */
using System;
using System.Collections.Generic;
using Gp6;
using UnityEngine;

[System.Serializable]
public class ControlScheme
{
	public float sensitivity = 0.5f;

	public string name;

	public delegate void SensitivityHandler(float sensitivity);
	public SensitivityHandler OnSensitivityEvent;

	public ControlScheme() {
	}

	public void init() {
		// Reads the saved sensitivity under this scheme's name, so name must be set before init.
		sensitivity = PreferencesWrapper.loadFloatPropery (name);

	}

	public float Sensitivity {
		get { return sensitivity; }
		set {
			sensitivity = value;
			// Saved before listeners run, so a handler that reads preferences sees the new value.
			PreferencesWrapper.savePropery (name,value);
			if(OnSensitivityEvent != null) {
				OnSensitivityEvent (value);
			}
		}
	}
}

[System.Serializable]
public class DifficultLevel
{
    public string name;
    public int aiArmorMultiplier;
    public int playerArmorMultiplier;
    public float aiSpeedValueChanger = -10f;
	public float aiSensitivity = 1.0f;
}

[System.Serializable]
public class Settings {

	public delegate void MusicSwitchHandler(bool isOn);
	public MusicSwitchHandler OnMusicSwitchEvent;

	public delegate void SoundSwitchHandler(bool isOn);
	public SoundSwitchHandler OnSoundSwitchEvent;

	public delegate void EqualizerSwitchHandler(bool isOn);
	public EqualizerSwitchHandler OnEqualizerSwitchEvent;

	public delegate void VibrationSwitchHandler(bool isOn);
	public VibrationSwitchHandler OnVibrationSwitchEvent;

	public delegate void MusicVolumeHandler(float volume);
	public MusicVolumeHandler OnMusicVolumeEvent;

	public delegate void SoundVolumeHandler(float volume);
	public SoundVolumeHandler OnSoundVolumeEvent;

	public delegate void ControlChangeHandler(IControl control);
	public ControlChangeHandler OnControlChangeEvent;

    public event EventHandler RememberPasswordChanged;
    public event EventHandler AutoLoginChanged;
    public event EventHandler SavedLoginChanged;
    public event EventHandler SavedPasswordChanged;

	/// <summary>
	/// Filled by init; the order of additions decides which index selects which control.
	/// </summary>
	[HideInInspector]
	public List<IControl> controls = new List<IControl>();

	public float MusicVolumeDenominator = 10f;

	/// <summary>
	/// Backing switches written by init and the setters; they are public, so assigning them
	/// directly bypasses saving and events.
	/// </summary>
	public bool isMusicOn = false;
	private bool isMusicTeporaryMuted = false;
	public bool isSoundOn = false;
	private bool isSoundTeporaryMuted = false;

	public float musicVolume;
	public float soundVolume;

	public bool isEqualizer = false;

	public bool isVibration = false;
	private bool isVibrationTeporaryOff = false;

	/// <summary>
	/// Index into controls, saved under the currentControl key.
	/// </summary>
	private int currentControl = 0;

	public QualityManager QualityManager;
	
	public bool RememberPassword
	{
		get{ return rememberPassword; }
		// The key spelling rememerPassword is used both here and in init; the two must match for
		// the value to survive restarts.
		set{ rememberPassword = value; PreferencesWrapper.savePropery("rememerPassword", value); OnRememberPasswordChanged( EventArgs.Empty ); }
	}
	
	public bool AutoLogin
	{
		get{ return autoLogin; }
		set{ autoLogin = value; PreferencesWrapper.savePropery("autoLogin", value); OnAutoLoginChanged( EventArgs.Empty ); }
	}
	
	public string SavedLogin
	{
		get{ return savedLogin; }
		set{ savedLogin = value; PreferencesWrapper.savePropery("savedLogin", value); OnSavedLoginChanged( EventArgs.Empty ); }
	}
	
	public string SavedPassword
	{
		get{ return savedPassword; }
		set{ savedPassword = value; PreferencesWrapper.savePropery("savedPassword",value); OnSavedPasswordChanged( EventArgs.Empty ); }
	}

	public int EnemySoundPriority
	{
        get { return enemyShipSoundPriority;}
	}

	public int PlayerSoundPriority
	{
		get { return playerShipSoundPriority;}
	}

    public int VoicesSoundPriority
    {
        get { return voicesSoundPriority;}
    }

	string lastSoundMutedStackTrace = string.Empty;
	[SerializeField]
	private int enemyShipSoundPriority = 200;
	[SerializeField]
	private int playerShipSoundPriority = 10;
    [SerializeField]
    private int voicesSoundPriority = 15;

	public void init() {
		isMusicOn = PreferencesWrapper.loadBoolPropery ("isMusicOn", true);
		isSoundOn = PreferencesWrapper.loadBoolPropery ("isSoundOn", true);
		isEqualizer = PreferencesWrapper.loadBoolPropery ("isEqualizer", true);
		isVibration = PreferencesWrapper.loadBoolPropery ("isVibration", true);
		
		musicVolume = PreferencesWrapper.loadFloatPropery ("musicVolume", 0.5f);
		soundVolume = PreferencesWrapper.loadFloatPropery ("soundVolume", 0.5f);


		// Temporary flags are cleared on each init, since they are never saved.
		ResetTemporaryMute();


        // These four fields are loaded directly, so no change events fire during init.
        rememberPassword = PreferencesWrapper.loadBoolPropery("rememerPassword");
        autoLogin = PreferencesWrapper.loadBoolPropery("autoLogin");
        savedLogin = PreferencesWrapper.loadStringPropery("savedLogin");
        savedPassword = PreferencesWrapper.loadStringPropery("savedPassword");


	    // The Windows editor matches both platform lists, so there it gets the touch controls plus
	    // the keyboard and pad ones: seven or eight in all, depending on accelerometer support.
	    if (Application.platform == RuntimePlatform.WindowsEditor || 
			Application.platform == RuntimePlatform.Android || 
	    	Application.platform == RuntimePlatform.IPhonePlayer)
	    {
			if(SystemInfo.supportsAccelerometer) {
			controls.Add(new AccelerometerControl());
			}
			controls.Add(new ButtonControl());
			controls.Add(new ButtonLeftControl());
			controls.Add(new ButtonRightControl());
			controls.Add(new FloatingJoyLeftControl());
			controls.Add(new FloatingJoyRightControl());
		}
		
		if (Application.platform == RuntimePlatform.WindowsPlayer ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.OSXEditor) {
			controls.Add(new KeyboardControl());
			controls.Add(new PadControllerControl());
		}
		
		// A saved index past the end of the list, for example 7 when only 2 desktop controls
		// exist, is reset through the setter, which saves 0 and fires the change event.
		currentControl = PreferencesWrapper.loadIntPropery("currentControl");
		if (CurrentControl >= controls.Count)
		{
			CurrentControl = 0;
		}


		// Each control is initialised only after the list is complete.
		foreach (IControl control in controls) {
			control.init();
		}
		
		this.QualityManager.Init();
 	}
	
	public IControl CurrentControlScheme
	{
		get {
			// Indexes the list directly, so init must have filled it.
			return controls[currentControl];
		}
	
	}
	
	public int CurrentControl
	{
		get { return currentControl; }
		set { currentControl = value; PreferencesWrapper.savePropery("currentControl",value);
			if(OnControlChangeEvent != null) {
				// Passes the newly selected control, looked up by the new index, to listeners.
				OnControlChangeEvent(controls[value]);
			}
		}
	}
	
	public void nextControl() {
		// Wraps forward: with 7 controls, index 6 moves to (6 + 1) % 7 = 0.
		CurrentControl = (CurrentControl +1) %controls.Count;
	}
	
	public void prevControl() {
		int previous = CurrentControl - 1;
		// Wraps backward: from index 0 to the last control.
		if(previous < 0) {
			previous = controls.Count -1;
		}
		CurrentControl = previous;
	}

	public bool IsEqualizer
	{
		set { isEqualizer = value; PreferencesWrapper.savePropery("isEqualizer",value);
		if(OnEqualizerSwitchEvent != null) {
			OnEqualizerSwitchEvent(value);
		}
		}
		get { return isEqualizer; }
	}
	
	public bool IsMusicOn 
	{
		set { isMusicOn = value; PreferencesWrapper.savePropery("isMusicOn",value); 
			if(OnMusicSwitchEvent != null) {
				OnMusicSwitchEvent(value);
			}
		}
		
		// Effective state is the saved switch on and no temporary mute; the setter changes only
		// the saved switch.
		get { return isMusicOn && !isMusicTeporaryMuted; }
	}

	public bool IsPermanentMusicOn
	{
		get {return isMusicOn;}
	}

	public bool IsMusicTemporaryMuted
	{
		get { return isMusicTeporaryMuted; }
		// Not saved, and raises no event.
		set { isMusicTeporaryMuted = value; }
	}

	public bool IsSoundOn
	{
		set { 

			Debug.Log(string.Format("Sound is set to {0}", value));
			isSoundOn = value; 
			PreferencesWrapper.savePropery("isSoundOn",value);
		if(OnSoundSwitchEvent != null) {
			OnSoundSwitchEvent(value);
		}
		}

		get { 
			return isSoundOn && !isSoundTeporaryMuted; 
		}
	}

	public bool IsPermanentSoundOn
	{
		get { return isSoundOn; }
	}

	public bool IsSoundTemporaryMuted
	{
		get { return isSoundTeporaryMuted; }
		set
		{
			// Records the caller's stack trace on each change, kept in lastSoundMutedStackTrace
			// for inspection.
			lastSoundMutedStackTrace = StackTraceUtility.ExtractStackTrace();
			isSoundTeporaryMuted = value;
		}
	}

	public bool IsVibration
	{
		set { isVibration = value; PreferencesWrapper.savePropery("isVibration",value);
		if(OnVibrationSwitchEvent != null) {
			OnVibrationSwitchEvent(value);
		}
		}
		
		get { return isVibration && !isVibrationTeporaryOff; }
	}

	public bool IsPemanentVibrationOn
	{
		get { return isVibration; }
	}

	public bool IsVibrationTeporaryOff
	{
		get {return isVibrationTeporaryOff;}
		set { isVibrationTeporaryOff = value; }
	}

	public void ResetTemporaryMute()
	{
		// Clears only the three temporary flags; saved switches are untouched.
		isVibrationTeporaryOff = false;
		isSoundTeporaryMuted = false;
		isMusicTeporaryMuted = false;
	}

	public float MusicVolume
	{
		set { musicVolume = value; PreferencesWrapper.savePropery("musicVolume",value);
			if(OnMusicVolumeEvent != null) {
				OnMusicVolumeEvent(value);
			}
		}
		get {return musicVolume; }

	}
	
	public float SoundVolume
	{
		set { soundVolume = value; PreferencesWrapper.savePropery("soundVolume",value);
			if(OnSoundVolumeEvent != null) {
				OnSoundVolumeEvent(value);
			}
		}
			get { return soundVolume;}
	}


    /// <summary>
    /// Backing fields of the login properties; assigning them directly skips saving and the change
    /// events.
    /// </summary>
    public bool rememberPassword;
    public bool autoLogin;
    public string savedLogin;
    public string savedPassword;


    protected virtual void OnRememberPasswordChanged(EventArgs e)
    {
        if (RememberPasswordChanged != null)
            RememberPasswordChanged(this, e);
    }

    protected virtual void OnAutoLoginChanged(EventArgs e)
    {
        if (AutoLoginChanged != null)
            AutoLoginChanged(this, e);
    }

    protected virtual void OnSavedLoginChanged(EventArgs e)
    {
        if (SavedLoginChanged != null)
            SavedLoginChanged(this, e);
    }

    protected virtual void OnSavedPasswordChanged(EventArgs e)
    {
        if (SavedPasswordChanged != null)
            SavedPasswordChanged(this, e);
    }
}
