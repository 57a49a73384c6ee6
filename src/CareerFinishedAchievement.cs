/*
 * Keeps a float progress value in preferences and reports it clamped to 0–1; the stored value
 * itself has no upper limit.
 */
using UnityEngine;

public class CareerFinishedAchievement : AAchievement
{
    private float _progress;

    public float Progress
    {
        get
        {
            return this._progress;
        }
        set
        {
            // Only a larger value is accepted: 0.4 arriving after 0.6 is dropped, with no save or
            // update.
            if ((double) value <= (double) this._progress)
                return;
            this._progress = value;
             PreferencesWrapper.savePropery("CareerFinishedAchievement.Progress", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._progress =  PreferencesWrapper.loadFloatPropery("CareerFinishedAchievement.Progress", 0.0f);
    }

    public override float GetPercentage()
    {
        // A stored 1.2 reports as 1; a negative loaded value would report 0.
        return Mathf.Clamp01(this._progress);
    }

    public override string GetGameCenterId()
    {
        return "CareerFinished";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_CAREER_FINISHED";
    }
}
