/*
 * Locks demo content except for whitelisted tracks and saves the unlock; unlocking also logs an
 * analytics event and raises GameUnlocked.
 */
using System;
using System.Linq;

[Serializable]
public class DemoLockManager
{
    public int[] UnlockedTracksIndexes;

    public bool isGameLocked = true;

    public event EventHandler GameUnlocked;

    public bool IsTrackLocked(int trackIndex)
    {
        // An unlocked game allows every track; a locked one allows only the listed indexes.
        return this.IsGameLocked && !this.UnlockedTracksIndexes.Contains(trackIndex);
    }

    public bool IsGameLocked
    {
        get { return this.isGameLocked; }

        protected set
        {
            this.isGameLocked = value;
            PreferencesWrapper.savePropery("DemoVersionContentLock", value);

            if (!value)
            {
                GA.API.Business.NewEvent("Unlock", "CNY", 6);
                OnGameUnlocked(EventArgs.Empty);
            }
        }
    }

    protected virtual void OnGameUnlocked(EventArgs e)
    {
        EventHandler handler = this.GameUnlocked;
        if (handler != null) handler(this, e);
    }

    public void UnlockGame()
    {
        this.IsGameLocked = false;
    }

    public void Init()
    {
        // The game stays locked only if the default and the saved flag are both true. Because this
        // goes through the setter, starting in the unlocked state raises GameUnlocked again.
        this.IsGameLocked = this.isGameLocked && PreferencesWrapper.loadBoolPropery("DemoVersionContentLock", this.isGameLocked);
    }
}
