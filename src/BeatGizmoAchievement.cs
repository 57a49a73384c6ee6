/// <summary>
/// One-way flag kept in preferences; completion is 1 after BeatedGizmo is set true and 0 before
/// that.
/// </summary>
public class BeatGizmoAchievement : AAchievement
{
    private bool _beatedGizmo;

    public bool BeatedGizmo
    {
        get
        {
            return this._beatedGizmo;
        }
        set
        {
            // Setting false, or true again, is ignored, so the save and SendUpdate happen once per
            // unlock.
            if (this._beatedGizmo || !value)
                return;
            this._beatedGizmo = value;
             PreferencesWrapper.savePropery("BeatGizmoAchievement.BeatedGizmo", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        // Load goes straight to the field and so triggers no save or update.
        this._beatedGizmo =  PreferencesWrapper.loadBoolPropery("BeatGizmoAchievement.BeatedGizmo", false);
    }

    public override float GetPercentage()
    {
        return !this.BeatedGizmo ? 0.0f : 1f;
    }

    public override string GetGameCenterId()
    {
        return "BeatGizmo";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_BEAT_GIZMO";
    }
}
