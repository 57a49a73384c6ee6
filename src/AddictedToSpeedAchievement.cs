/*
 * Counts played races toward a target of 100, keeps the count in preferences and reports it as a
 * fraction clamped to 0–1.
 */
using UnityEngine;

public class AddictedToSpeedAchievement : AAchievement
{
    private const int RACES_TO_PLAY = 100;
    private int _played;

    public int Played
    {
        get
        {
            return this._played;
        }
        set
        {
            // Only a higher count is stored and reported, so a repeated or lower value neither
            // saves nor sends an update.
            if (value <= this._played)
                return;
            this._played = value;
             PreferencesWrapper.savePropery("AddictedToSpeedAchievement.Played", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._played =  PreferencesWrapper.loadIntPropery("AddictedToSpeedAchievement.Played", 0);
    }

    public override float GetPercentage()
    {
        // 37 races give 0.37; 150 give 1.5, clamped to 1.
        return Mathf.Clamp01((float) this._played / RACES_TO_PLAY);
    }

    public override string GetGameCenterId()
    {
        return "AddictedToSpeed";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_ADDICTED_TO_SPEED";
    }
}
