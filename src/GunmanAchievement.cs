/*
 * Tracks a kill count toward a target of 100, keeping it in preferences and reporting the fraction
 * reached, clamped to 0–1.
 */
using UnityEngine;

public class GunmanAchievement : AAchievement
{
    private const int ENEMIES_TO_KILL = 100;
    private int _killedEnemies;

    public int KilledEnemies
    {
        get
        {
            return this._killedEnemies;
        }
        set
        {
            // Only a higher count is stored and reported, so progress never goes down and repeats
            // don't resend.
            if (value <= this._killedEnemies)
                return;
            this._killedEnemies = value;
             PreferencesWrapper.savePropery("GunmanAchievement.KilledEnemies", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._killedEnemies =  PreferencesWrapper.loadIntPropery("GunmanAchievement.KilledEnemies", 0);
    }

    public override float GetPercentage()
    {
        // The float cast avoids integer division: 40 kills give 0.4 rather than 0.
        return Mathf.Clamp01((float) this._killedEnemies / ENEMIES_TO_KILL);
    }

    public override string GetGameCenterId()
    {
        return "Gunman";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_GUNMAN";
    }
}
