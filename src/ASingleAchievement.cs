/*
 * Tracks progress for five achievements, each stored as a counter or flag that can only move
 * forward. Each setter ignores values that do not raise the stored one, then saves the new value
 * and calls SendUpdate. Load restores the field straight from preferences, without saving or
 * calling SendUpdate. The save key is built at run time from the class name and the property name,
 * and it must equal the literal key that Load reads. GetPercentage turns progress into a 0–1
 * fraction of a fixed target.
 */
using System.Reflection;
using UnityEngine;

public class RocketmanAchievement : AAchievement
{
    private const int REQUIRED_USE = 50;

    private int _used;

    public int Used
    {
        get { return _used; }
        set
        {
            // Only increases are kept, so a lower or equal value, such as a fresh per-session
            // count, never overwrites saved progress.
            if (value > _used)
            {
                _used = value;
                // Inside a setter, GetCurrentMethod returns "set_Used", and Substring(4) strips
                // "set_", giving the key "RocketmanAchievement.Used" that Load reads back.
                // Renaming the class or the property changes this key but not Load's literal.
                PreferencesWrapper.savePropery(this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name.Substring(4), value);
                // The field is already updated at this point, so anything SendUpdate reads sees
                // the new count.
                SendUpdate();
            }
        }
    }

    public override void Load()
    {
        _used = PreferencesWrapper.loadIntPropery("RocketmanAchievement.Used", 0);
    }

    public override float GetPercentage()
    {
        // The float cast avoids integer division: 25 uses gives 0.5 instead of 0, and 60 uses
        // gives 1.2, which is clamped to 1.
        return Mathf.Clamp01(_used / (float)REQUIRED_USE);
    }

    public override string GetGameCenterId()
    {
        return "Rocketman";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_ROCKETMAN";
    }
}

public class SapperAchievement : AAchievement
{
    private const int REQUIRED_DESTROY = 10;

    private int _destroyed;

    public int Destroyed
    {
        get { return _destroyed; }
        set
        {
            if (value > _destroyed)
            {
                _destroyed = value;
                PreferencesWrapper.savePropery(this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name.Substring(4), value);
                SendUpdate();
            }
        }
    }

    public override void Load()
    {
        _destroyed = PreferencesWrapper.loadIntPropery("SapperAchievement.Destroyed", 0);
    }

    public override float GetPercentage()
    {
        return Mathf.Clamp01(Destroyed / (float)REQUIRED_DESTROY);
    }

    public override string GetGameCenterId()
    {
        return "Sapper";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_SAPPER";
    }
}

public class SerialKillerAchievement : AAchievement
{
    private const int ENEMIES_TO_KILL = 7;

    private int _maxKilledEnemies;

    /// <summary>
    /// Kill count for the current run; it is not saved and only feeds MaxKilledEnemies.
    /// </summary>
    private int _currentKilled;

    public int MaxKilledEnemies
    {
        get { return _maxKilledEnemies; }
        set
        {
            if (value > _maxKilledEnemies)
            {
                _maxKilledEnemies = value;
                PreferencesWrapper.savePropery(this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name.Substring(4), value);
                SendUpdate();
            }
        }
    }

    public int CurrentKilled
    {
        get { return _currentKilled; }
        set
        {
            _currentKilled = value;

            // A run beats the best only when it goes higher: with a saved best of 5, reaching 6
            // saves 6, while any count up to 5 changes nothing that is saved.
            if (_currentKilled > _maxKilledEnemies)
            {
                MaxKilledEnemies = _currentKilled;
            }
        }
    }

    public override void Load()
    {
        _maxKilledEnemies = PreferencesWrapper.loadIntPropery("SerialKillerAchievement.MaxKilledEnemies", 0);
    }

    public override float GetPercentage()
    {
        // Seven kills in one run completes it, since 7/7 = 1, while 3 kills give about 0.43.
        return Mathf.Clamp01(_maxKilledEnemies / (float)ENEMIES_TO_KILL);
    }

    public override string GetGameCenterId()
    {
        return "SerialKiller";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_SERIAL_KILLER";
    }
}

public class TrueHunterAchievement : AAchievement
{
    private const int RACES_TO_PLAY = 50;

    private int _played;

    public int Played
    {
        get { return _played; }
        set
        {
            if (value > _played)
            {
                _played = value;
                PreferencesWrapper.savePropery(this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name.Substring(4), value);
                SendUpdate();
            }
        }
    }

    public override void Load()
    {
        _played = PreferencesWrapper.loadIntPropery("TrueHunterAchievement.Played", 0);
    }

    public override float GetPercentage()
    {
        return Mathf.Clamp01(_played / (float)RACES_TO_PLAY);
    }

    public override string GetGameCenterId()
    {
        return "TrueHunter";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_TRUE_HUNTER";
    }
}

public class TrueWinnerAchievement : AAchievement
{
    private bool _won;

    public bool Won
    {
        get { return _won; }
        set
        {
            // Only the change from false to true is saved and reported; setting false, or setting
            // true again, is ignored.
            if (_won == false && value == true)
            {
                _won = value;
                PreferencesWrapper.savePropery(this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name.Substring(4), value);
                SendUpdate();
            }
        }
    }

    public override void Load()
    {
        _won = PreferencesWrapper.loadBoolPropery("TrueWinnerAchievement.Won", false);
    }

    public override float GetPercentage()
    {
        return Won ? 1f : 0f;
    }

    public override string GetGameCenterId()
    {
        return "TrueWinner";
    }

    public override string GetGooglePlayId()
    {
        return "GOOGLE_PLAY_ACHIEVEMENT_ID_TRUE_WINNER";
    }
}
