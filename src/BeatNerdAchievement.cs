/// <summary>
/// Keeps BeatedNerd as a one-way preference flag and reports completion as either 0 or 1.
/// </summary>
public class BeatNerdAchievement : AAchievement
{
    private bool _beatedNerd;

    public bool BeatedNerd
    {
        get
        {
            return this._beatedNerd;
        }
        set
        {
            // After the first true, further sets do nothing, and false is never stored.
            if (this._beatedNerd || !value)
                return;
            this._beatedNerd = value;
             PreferencesWrapper.savePropery("BeatNerdAchievement.BeatedNerd", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Restores the saved flag through the field, with no save or update.
        this._beatedNerd =  PreferencesWrapper.loadBoolPropery("BeatNerdAchievement.BeatedNerd", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedNerd ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatNerd";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_NERD";
    }
}
