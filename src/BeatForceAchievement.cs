/// <summary>
/// One-way flag stored in preferences, reported as 0 or 1 depending on whether BeatedForce has been
/// set.
/// </summary>
public class BeatForceAchievement : AAchievement
{
    private bool _beatedForce;

    public bool BeatedForce
    {
        get
        {
            return this._beatedForce;
        }
        set
        {
            // Only the first switch from false to true is saved and sent; the flag can never go
            // back to false.
            if (this._beatedForce || !value)
                return;
            this._beatedForce = value;
             PreferencesWrapper.savePropery("BeatForceAchievement.BeatedForce", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Reading into the field bypasses the setter, so loading neither saves nor reports.
        this._beatedForce =  PreferencesWrapper.loadBoolPropery("BeatForceAchievement.BeatedForce", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedForce ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatForce";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_FORCE";
    }
}
