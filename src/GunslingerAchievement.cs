/*
 * Counts uses toward 1000, keeps the count in preferences, and raises MinPercentReport from the
 * base default to 0.02.
 */
using UnityEngine;

public class GunslingerAchievement : AAchievement
{
    private const int REQUIRED_USE = 1000;
    private int _used;

    public override float MinPercentReport
    {
        get
        {
            // 0.02 of 1000 required uses is 20 uses.
            return 0.02f;
        }
    }

    public int Used
    {
        get
        {
            return this._used;
        }
        set
        {
            // Only an increase is saved and reported; a repeated or lower value returns early.
            if (value <= this._used)
                return;
            this._used = value;
             PreferencesWrapper.savePropery("GunslingerAchievement.Used", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._used =  PreferencesWrapper.loadIntPropery("GunslingerAchievement.Used", 0);
    }

    public override float GetPercentage()
    {
        // 250 uses give 0.25; 1200 clamp to 1.
        return Mathf.Clamp01((float) this._used / REQUIRED_USE);
    }

    public override string GetGameCenterId()
    {
        return "Gunslinger";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_GUNSLINGER";
    }
}
