/// <summary>
/// One-way flag kept in preferences; it reports 1 once BeatedDuke has been set true and 0 before.
/// </summary>
public class BeatDukeAchievement : AAchievement
{
    private bool _beatedDuke;

    public bool BeatedDuke
    {
        get
        {
            return this._beatedDuke;
        }
        set
        {
            // A repeated true or any false returns early, skipping both the save and the update.
            if (this._beatedDuke || !value)
                return;
            this._beatedDuke = value;
             PreferencesWrapper.savePropery("BeatDukeAchievement.BeatedDuke", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Assigning the field restores the saved flag without a save or update.
        this._beatedDuke =  PreferencesWrapper.loadBoolPropery("BeatDukeAchievement.BeatedDuke", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedDuke ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatDuke";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_DUKE";
    }
}
