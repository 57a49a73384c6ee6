/// <summary>
/// One-way preference flag; completion is 0 until BeatedLuna is set true, then 1 for good.
/// </summary>
public class BeatLunaAchievement : AAchievement
{
    private bool _beatedLuna;

    public bool BeatedLuna
    {
        get
        {
            return this._beatedLuna;
        }
        set
        {
            // Only a first true is stored and sent; true again or false returns early.
            if (this._beatedLuna || !value)
                return;
            this._beatedLuna = value;
             PreferencesWrapper.savePropery("BeatLunaAchievement.BeatedLuna", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Loading assigns the field, so it neither saves nor calls SendUpdate.
        this._beatedLuna =  PreferencesWrapper.loadBoolPropery("BeatLunaAchievement.BeatedLuna", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedLuna ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatLuna";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_LUNA";
    }
}
