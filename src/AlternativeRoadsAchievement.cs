/// <summary>
/// One-way unlock flag kept in preferences; completion reads 0 until it is set and 1 afterwards.
/// </summary>
public class AlternativeRoadsAchievement : AAchievement
{
    private bool _unlocked;

    public bool Unlocked
    {
        get
        {
            return this._unlocked;
        }
        set
        {
            // Only a false-to-true change passes, so the flag can't be cleared and is saved and
            // reported once per unlock.
            if (this._unlocked || !value)
                return;
            this._unlocked = value;
             PreferencesWrapper.savePropery("AlternativeRoadsAchievement.Unlocked", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Load assigns the field, not the property, so restoring state doesn't save again or send
        // an update.
        this._unlocked =  PreferencesWrapper.loadBoolPropery("AlternativeRoadsAchievement.Unlocked", false);
    }

    public override float GetPercentage()
    {
        return !this.Unlocked ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "AlternativeRoads";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_ALTERNATIVE_ROADS";
    }
}
