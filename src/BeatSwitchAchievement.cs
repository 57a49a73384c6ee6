/// <summary>
/// Keeps BeatedSwitch as a one-way flag in preferences and reports completion as 0 before it is set
/// and 1 after.
/// </summary>
public class BeatSwitchAchievement : AAchievement
{
    private bool _beatedSwitch;

    public bool BeatedSwitch
    {
        get
        {
            return this._beatedSwitch;
        }
        set
        {
            // The guard lets through only false to true, so repeated sets don't save again or
            // resend.
            if (this._beatedSwitch || !value)
                return;
            this._beatedSwitch = value;
             PreferencesWrapper.savePropery("BeatSwitchAchievement.BeatedSwitch", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Load writes the field, so restoring state triggers neither setter side effect.
        this._beatedSwitch =  PreferencesWrapper.loadBoolPropery("BeatSwitchAchievement.BeatedSwitch", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedSwitch ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatSwitch";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SWITCH";
    }
}
