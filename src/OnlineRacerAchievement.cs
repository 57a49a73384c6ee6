/*
 * Counts races played toward 25, keeps the count in preferences and reports the fraction reached,
 * clamped to 0–1.
 */
using UnityEngine;

public class OnlineRacerAchievement : AAchievement
{
    private const int RACES_TO_PLAY = 25;
    private int _played;

    public int Played
    {
        get
        {
            return this._played;
        }
        set
        {
            // Equal or lower counts are ignored, so the stored value only grows and isn't resent.
            if (value <= this._played)
                return;
            this._played = value;
             PreferencesWrapper.savePropery("OnlineRacerAchievement.Played", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._played =  PreferencesWrapper.loadIntPropery("OnlineRacerAchievement.Played", 0);
    }

    public override float GetPercentage()
    {
        // 5 races give 0.2; 30 give 1.2, clamped to 1.
        return Mathf.Clamp01((float) this._played / RACES_TO_PLAY);
    }

    public override string GetGameCenterId()
    {
        return "OnlineRacer";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_ONLINE_RACER";
    }
}
