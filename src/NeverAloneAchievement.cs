/// <summary>
/// One-way flag kept in preferences; completion is 0 until Played is set true and 1 from then on.
/// </summary>
public class NeverAloneAchievement : AAchievement
{
    private bool _played;

    public bool Played
    {
        get
        {
            return this._played;
        }
        set
        {
            // Only the first true is saved and reported; false or a repeated true is ignored.
            if (this._played || !value)
                return;
            this._played = value;
             PreferencesWrapper.savePropery("NeverAloneAchievement.Played", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Loading writes the field and so doesn't save or send an update.
        this._played =  PreferencesWrapper.loadBoolPropery("NeverAloneAchievement.Played", false);
    }

    public override float GetPercentage()
    {
        return !this.Played ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "NeverAlone";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_NEVER_ALONE";
    }
}
