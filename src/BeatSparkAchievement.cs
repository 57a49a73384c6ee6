/// <summary>
/// Stores BeatedSpark as a one-way preference flag and reports completion as 0 before it is set and
/// 1 after.
/// </summary>
public class BeatSparkAchievement : AAchievement
{
    private bool _beatedSpark;

    public bool BeatedSpark
    {
        get
        {
            return this._beatedSpark;
        }
        set
        {
            // A false or a second true returns early, so the save and update run once per unlock.
            if (this._beatedSpark || !value)
                return;
            this._beatedSpark = value;
             PreferencesWrapper.savePropery("BeatSparkAchievement.BeatedSpark", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Loading sets the field directly, bypassing the setter's save and update.
        this._beatedSpark =  PreferencesWrapper.loadBoolPropery("BeatSparkAchievement.BeatedSpark", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedSpark ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "Beatspark";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SPARK";
    }
}
