/// <summary>
/// Base for persisted achievements: subclasses load saved progress, report completion and platform
/// ids, and hand themselves to the game's AchievementManager through SendUpdate.
/// </summary>
public abstract class AAchievement
{
    public virtual float MinPercentReport
    {
        get
        {
            return 0.0001f;
        }
    
    }

    public abstract void Load();

    public virtual void CompareStateWithGameCenter()
    {
    }

    public abstract string GetGameCenterId();

    public abstract string GetGooglePlayId();

    public abstract float GetPercentage();

    protected virtual void SendUpdate()
    {
        GameManager.Instance.AchievementManager.UpdateAchievement(this);
    }
}
