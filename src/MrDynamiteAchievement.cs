/*
 * Counts uses toward 25, keeps the count in preferences and reports it as a fraction clamped to
 * 0–1.
 */
using UnityEngine;

public class MrDynamiteAchievement : AAchievement
{
    private const int REQUIRED_USE = 25;
    private int _used;

    public int Used
    {
        get
        {
            return this._used;
        }
        set
        {
            // Only a higher count is saved and sent, so the stored value never decreases.
            if (value <= this._used)
                return;
            this._used = value;
             PreferencesWrapper.savePropery("MrDynamiteAchievement.Used", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._used =  PreferencesWrapper.loadIntPropery("MrDynamiteAchievement.Used", 0);
    }

    public override float GetPercentage()
    {
        // 10 uses give 0.4; 30 give 1.2, clamped to 1.
        return Mathf.Clamp01((float) this._used / REQUIRED_USE);
    }

    public override string GetGameCenterId()
    {
        return "MrDynamite";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_MR_DYNAMITE";
    }
}
