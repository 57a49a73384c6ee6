/*
 * Reports owned ships against a maximum of 7, storing the count in preferences.
 */
using UnityEngine;

public class MagnateAchievement : AAchievement
{
    private const int MAX_SHIPS = 7;
    private int _ownedShips;

    public int OwnedShips
    {
        get
        {
            return this._ownedShips;
        }
        set
        {
            // This setter has no increase check: any value, including a lower or unchanged one, is
            // saved and reported on each set.
            this._ownedShips = value;
             PreferencesWrapper.savePropery("MagnateAchievement.OwnedShips", value);
            this.SendUpdate();
        }
    }

    public override void Load()
    {
        this._ownedShips =  PreferencesWrapper.loadIntPropery("MagnateAchievement.OwnedShips", 0);
    }

    public override float GetPercentage()
    {
        // 3 ships give 3 / 7 ≈ 0.43; 7 or more give 1.
        return Mathf.Clamp01((float) this._ownedShips / MAX_SHIPS);
    }

    public override string GetGameCenterId()
    {
        return "Magnate";
    }

    public override string GetGooglePlayId()
    {
        return "YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID_MAGNATE";
    }
}
