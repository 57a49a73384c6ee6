/*
 * Keeps the highest Gold value passed in, stores it in preferences and reports progress toward
 * 500000 as a fraction clamped to 0–1.
 */
using System;
using UnityEngine;

[Serializable]
public class GoldenAvatarAchievement : AAchievement
{
    private const int GOLD_TO_COLLECT = 500000;
    private int _gold;

    public int Gold
    {
        get
        {
            return this._gold;
        }
        set
        {
            // A value not above the stored one is ignored, so a later smaller amount never reduces
            // progress.
            if (value <= this._gold)
                return;
            this._gold = value;
             PreferencesWrapper.savePropery("GoldenAvatarAchievement.Gold", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._gold =  PreferencesWrapper.loadIntPropery("GoldenAvatarAchievement.Gold", 0);
    }

    public override float GetPercentage()
    {
        // 125000 gold gives 0.25; 600000 clamps to 1.
        return Mathf.Clamp01((float) this._gold / GOLD_TO_COLLECT);
    }

    public override string GetGameCenterId()
    {
        return "GoldenAvatar";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_GOLDEN_AVATAR";
    }
}
