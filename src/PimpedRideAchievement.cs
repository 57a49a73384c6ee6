/*
 * Tracks the highest upgrade count seen against a maximum of 5, persists it in preferences and
 * reports it as a clamped fraction.
 */
using UnityEngine;

public class PimpedRideAchievement : AAchievement
{
    private const int MAX_UPGRADES = 5;
    private int _ownedUpgrades;

    public int OwnedUpgrades
    {
        get
        {
            return this._ownedUpgrades;
        }
        set
        {
            // A count that isn't higher than the stored one is ignored, so selling or losing
            // upgrades never lowers progress.
            if (value <= this._ownedUpgrades)
                return;
            this._ownedUpgrades = value;
             PreferencesWrapper.savePropery("PimpedRideAchievement.OwnedUpgrades", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._ownedUpgrades =  PreferencesWrapper.loadIntPropery("PimpedRideAchievement.OwnedUpgrades", 0);
    }

    public override float GetPercentage()
    {
        // 2 upgrades give 0.4; 6 give 1.2, clamped to 1.
        return Mathf.Clamp01((float) this._ownedUpgrades / MAX_UPGRADES);
    }

    public override string GetGameCenterId()
    {
        return "PimpedRide";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_PIMPED_RIDE";
    }
}
