/*
 * Binds the control and settings screens to GameManager settings. ControllMenu shows the current
 * control scheme's name, cycles the scheme on button press and maps the sensitivity slider to the
 * scheme's sensitivity. SettingsMenu loads each checkbox and volume slider from settings at Start,
 * then writes every change back through the handlers it registers.
 */
using UnityEngine;

public class ControllMenu : MonoBehaviour
{
    public HUDButton ControllBtn;
    public UILabel ControllLabel;
    public UISlider SensitivitySlider;

    void Start()
    {
        ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
        // Slider range 0..1 maps to sensitivity 0.3..1.0; a sensitivity of 0.65 gives (0.65 - 0.3)
        // / 0.7 = 0.5.
        SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f) / 0.7f;

        ControllBtn.OnButtonUp += () =>
        {
            GameManager.Instance.settings.nextControl();
            ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
            // After switching schemes, the label and slider are reloaded from the new scheme.
            SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f) / 0.7f;
        };

        SensitivitySlider.onValueChange += val =>
        {
            // Inverse of the mapping above: slider 0.5 stores 0.5 * 0.7 + 0.3 = 0.65.
            GameManager.Instance.settings.CurrentControlScheme.Sensitivity = val * 0.7f + 0.3f;
        };
    }
}

public class SettingsMenu : MonoBehaviour
{
    public UICheckbox EqualizerSwitch;
    public UICheckbox VibrationsSwitch;
    public UICheckbox SoundSwitch;
    public UICheckbox MusicSwitch;
    public UISlider MusicVolumeSlider;
    public UISlider SoundVolumeSlider;

	// Use this for initialization
	void Start () {

        // Checkboxes are inverted: checked means the setting is off, and each handler below stores
        // the negated state.
        EqualizerSwitch.isChecked = !GameManager.Instance.settings.IsEqualizer;
        VibrationsSwitch.isChecked = !GameManager.Instance.settings.IsVibration;
        SoundSwitch.isChecked = !GameManager.Instance.settings.IsPermanentSoundOn;
        MusicSwitch.isChecked = !GameManager.Instance.settings.IsPermanentMusicOn;
        // Sliders are inverted too: a volume of 0.25 places the slider at 0.75, and moving it to
        // 0.75 stores 0.25.
        SoundVolumeSlider.sliderValue = (1 - GameManager.Instance.settings.SoundVolume);
        MusicVolumeSlider.sliderValue = (1 - GameManager.Instance.settings.MusicVolume);
        // The vibration checkbox is hidden on devices reporting no vibration support, though its
        // handler is still registered.
        VibrationsSwitch.gameObject.SetActive(SystemInfo.supportsVibration);

        EqualizerSwitch.onStateChange += (state) => 
        {
            GameManager.Instance.settings.IsEqualizer = !state;
        };
	    VibrationsSwitch.onStateChange += (state) => 
        {
            GameManager.Instance.settings.IsVibration = !state;
        };
	    SoundSwitch.onStateChange += (state) =>
	    {
	        GameManager.Instance.settings.IsSoundOn = !state;
	    };
	    MusicSwitch.onStateChange += (state) =>
	    {
	        GameManager.Instance.settings.IsMusicOn = !state;
	    };
        SoundVolumeSlider.onValueChange += (val) =>
	    {
	        GameManager.Instance.settings.SoundVolume = 1f - val;
	    };
	    MusicVolumeSlider.onValueChange += (val) =>
	    {
	        GameManager.Instance.settings.MusicVolume = 1f - val;
	    };
	}
}
