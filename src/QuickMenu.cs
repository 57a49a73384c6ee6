/*
 * Binds an in-race settings panel to GameManager.Instance.settings: Start fills the widgets
 * through Refresh, then subscribes handlers that write changes back, and wires a control-scheme
 * cycle button and a quit confirmation. Checkboxes and volume sliders are inverted, so a checked
 * box means the setting is off and a slider at 0 means full volume.
 */
using System;
using UnityEngine;

public class QuickMenu : RefreshAfterActivate
{
    private bool show;
    public UICheckbox EqualizerSwitch;
    public UICheckbox VibrationsSwitch;
    public UICheckbox SoundSwitch;
    public UICheckbox MusicSwitch;
    public UISlider MusicVolumeSlider;
    public UISlider SoundVolumeSlider;
    public HUDButton ControllBtn;
    public UILabel ControllLabel;
    public HUDButton ExitToMenu;
    public UISlider SensitivitySlider;
    public HUDButton InterceptorCloseButton;
    public PopupWindow Popup;
    public string QuitRaceMessage;

    private void Awake()
    {
    }

    private void Start()
    {
        // Refresh runs before any handler is attached, so filling the widgets writes nothing back
        // to settings.
        this.Refresh();
        this.EqualizerSwitch.onStateChange += state => GameManager.Instance.settings.IsEqualizer = !state;
        this.VibrationsSwitch.onStateChange += state => GameManager.Instance.settings.IsVibration = !state;
        this.SoundSwitch.onStateChange += state => GameManager.Instance.settings.IsSoundOn = !state;
        this.MusicSwitch.onStateChange += state => GameManager.Instance.settings.IsMusicOn = !state;
        this.SoundVolumeSlider.onValueChange += val => GameManager.Instance.settings.SoundVolume = 1f - val;
        this.MusicVolumeSlider.onValueChange += val => GameManager.Instance.settings.MusicVolume = 1f - val;
        this.ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
        // Sensitivity 0.3–1.0 maps onto the slider's 0–1: 0.65 gives (0.65 − 0.3) / 0.7 = 0.5.
        this.SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f) / 0.7f;
        this.ControllBtn.OnButtonUp += () =>
        {
            GameManager.Instance.settings.nextControl();
            // The label and slider are reloaded from the newly selected scheme.
            this.ControllLabel.SetLocalizedText(GameManager.Instance.settings.CurrentControlScheme.Name);
            this.SensitivitySlider.sliderValue = (GameManager.Instance.settings.CurrentControlScheme.Sensitivity - 0.3f) / 0.7f;
        };
        // Inverse of that mapping: slider 0.5 sets 0.5 × 0.7 + 0.3 = 0.65.
        this.SensitivitySlider.onValueChange += val => GameManager.Instance.settings.CurrentControlScheme.Sensitivity = (float) ((double) val * 0.699999988079071 + 0.300000011920929);
        this.ExitToMenu.OnButtonUp += () =>
        {
            // Focus starts on the popup's No button, so the default choice declines the quit.
            UICamera.selectedObject = this.Popup.NoButton.gameObject;
            UICamera.hoveredObject = this.Popup.NoButton.gameObject;

            this.Popup.ShowLocalizedPopup(() =>
            {
                // The first callback stops race sound effects when a player exists and then quits;
                // the second returns selection to the exit button.
                if (null != RaceSfxPlayer.Instance)
                    RaceSfxPlayer.Instance.StopPlaying();

                GameManager.Instance.CurrentModel.quit();
            }, () => UICamera.selectedObject = this.ExitToMenu.gameObject, this.QuitRaceMessage);
        };
    }

    public void Refresh()
    {
        this.EqualizerSwitch.isChecked = !GameManager.Instance.settings.IsEqualizer;
        // These read the IsPemanent/IsPermanent properties, while the Start handlers write
        // IsVibration, IsSoundOn and IsMusicOn.
        this.VibrationsSwitch.isChecked = !GameManager.Instance.settings.IsPemanentVibrationOn;
        this.SoundSwitch.isChecked = !GameManager.Instance.settings.IsPermanentSoundOn;
        this.MusicSwitch.isChecked = !GameManager.Instance.settings.IsPermanentMusicOn;
        this.SoundVolumeSlider.sliderValue = 1f - GameManager.Instance.settings.SoundVolume;
        this.MusicVolumeSlider.sliderValue = 1f - GameManager.Instance.settings.MusicVolume;
        // The vibration switch is hidden on devices without vibration support.
        this.VibrationsSwitch.gameObject.SetActive(SystemInfo.supportsVibration);
    }

    /// <summary>
    /// Plays each UITweener under the target, or this object when null, whose tweenGroup matches;
    /// an inactive target is activated once, before the first match.
    /// </summary>
    private void TweenHierarchy(GameObject tweenTarget, bool forward, int tweenGroup = 0)
    {
        GameObject go = tweenTarget == null ? this.gameObject : tweenTarget;
        UITweener[] tweeners = go.GetComponentsInChildren<UITweener>();
        if (tweeners.Length == 0)
            return;
        bool wasSetActive = false;
        int index = 0;
        int length = tweeners.Length;
        while (index < length)
        {
            UITweener tweener = tweeners[index];
            if (tweener.tweenGroup == tweenGroup)
            {
                if (!wasSetActive && !NGUITools.GetActive(go))
                {
                    wasSetActive = true;
                    NGUITools.SetActive(go, true);
                }
                tweener.Play(forward);
            }
            ++index;
        }
    }
}
