/*
 * Tracks a kill count toward 250, stores it in preferences and reports the fraction reached,
 * clamped to 0–1.
 */
using UnityEngine;

public class HectorAchievement : AAchievement
{
    private const int ENEMIES_TO_KILL = 250;
    private int _killedEnemies;

    public int KilledEnemies
    {
        get
        {
            return this._killedEnemies;
        }
        set
        {
            // Counts at or below the stored value are dropped without a save or update, so the
            // count only grows.
            if (value <= this._killedEnemies)
                return;
            this._killedEnemies = value;
             PreferencesWrapper.savePropery("HectorAchievement.KilledEnemies", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._killedEnemies =  PreferencesWrapper.loadIntPropery("HectorAchievement.KilledEnemies", 0);
    }

    public override float GetPercentage()
    {
        // 100 kills give 100 / 250 = 0.4; 300 give 1.2, clamped to 1.
        return Mathf.Clamp01((float) this._killedEnemies / ENEMIES_TO_KILL);
    }

    public override string GetGameCenterId()
    {
        return "Hector";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_HECTOR";
    }
}
