/// <summary>
/// One-way flag stored under its own preference key; completion reads 0 before BeatedShadow is set
/// and 1 after.
/// </summary>
public class BeatShadowAchievement : AAchievement
{
    private bool _beatedShadow;

    public bool BeatedShadow
    {
        get
        {
            return this._beatedShadow;
        }
        set
        {
            // Only the transition from false to true is persisted and reported, so the flag cannot
            // be cleared once set.
            if (this._beatedShadow || !value)
                return;
            this._beatedShadow = value;
             PreferencesWrapper.savePropery("BeatShadowAchievement.BeatedShadow", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Direct field assignment means loading causes no save and no update.
        this._beatedShadow =  PreferencesWrapper.loadBoolPropery("BeatShadowAchievement.BeatedShadow", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedShadow ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatShadow";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SHADOW";
    }
}
