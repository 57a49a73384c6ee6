/// <summary>
/// Stores whether BeatedKatana has been set as a one-way preference flag and reports it as 0 or 1
/// completion.
/// </summary>
public class BeatKatanaAchievement : AAchievement
{
    private bool _beatedKatana;

    public bool BeatedKatana
    {
        get
        {
            return this._beatedKatana;
        }
        set
        {
            // The guard admits only the false-to-true change; later sets and any false leave
            // preferences and the manager untouched.
            if (this._beatedKatana || !value)
                return;
            this._beatedKatana = value;
             PreferencesWrapper.savePropery("BeatKatanaAchievement.BeatedKatana", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Field assignment restores state silently, without saving or updating.
        this._beatedKatana =  PreferencesWrapper.loadBoolPropery("BeatKatanaAchievement.BeatedKatana", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedKatana ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatKatana";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_KATANA";
    }
}
