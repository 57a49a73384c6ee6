/// <summary>
/// One-way flag kept in preferences; completion reads 0 until Liked is set true and 1 afterwards.
/// </summary>
public class WeldedexFanAchievement : AAchievement
{
    private bool _liked;

    public bool Liked
    {
        get
        {
            return this._liked;
        }
        set
        {
            // Only the first true is saved and reported; false or a repeated true returns early.
            if (this._liked || !value)
                return;
            this._liked = value;
             PreferencesWrapper.savePropery("WeldedexFanAchievement.Liked", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // The field is set directly, so loading neither saves nor updates.
        this._liked =  PreferencesWrapper.loadBoolPropery("WeldedexFanAchievement.Liked", false);
    }

    public override float GetPercentage()
    {
        return !this.Liked ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "WeldedexFan";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_FAN";
    }
}
