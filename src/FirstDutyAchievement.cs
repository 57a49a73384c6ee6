/*
 * Counts races scored toward a target of 10, stores the count in preferences and reports the share
 * reached, clamped to 0–1.
 */
using UnityEngine;

public class FirstDutyAchievement : AAchievement
{
    private const int RACES_TO_SCORE = 10;
    private int _racesScored;

    public int RacesScored
    {
        get
        {
            return this._racesScored;
        }
        set
        {
            // Equal or lower counts are ignored, so progress never drops and unchanged values
            // aren't saved or reported again.
            if (value <= this._racesScored)
                return;
            this._racesScored = value;
             PreferencesWrapper.savePropery("FirstDutyAchievement.RacesScored", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._racesScored =  PreferencesWrapper.loadIntPropery("FirstDutyAchievement.RacesScored", 0);
    }

    public override float GetPercentage()
    {
        // 3 races give 0.3; 12 give 1.2, clamped to 1.
        return Mathf.Clamp01((float) this._racesScored / RACES_TO_SCORE);
    }

    public override string GetGameCenterId()
    {
        return "FirstDuty";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_FIRST_DUTY";
    }
}
