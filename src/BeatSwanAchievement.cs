/// <summary>
/// One-way preference flag; completion is 1 once BeatedSwan has been set true, otherwise 0.
/// </summary>
public class BeatSwanAchievement : AAchievement
{
    private bool _beatedSwan;

    public bool BeatedSwan
    {
        get
        {
            return this._beatedSwan;
        }
        set
        {
            // Only the first true is saved and reported; the flag never returns to false.
            if (this._beatedSwan || !value)
                return;
            this._beatedSwan = value;
             PreferencesWrapper.savePropery("BeatSwanAchievement.BeatedSwan", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Assigning the field restores the flag with no save or update.
        this._beatedSwan =  PreferencesWrapper.loadBoolPropery("BeatSwanAchievement.BeatedSwan", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedSwan ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatSwan";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_SWAN";
    }
}
