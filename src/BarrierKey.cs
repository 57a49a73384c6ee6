/*
 * Trigger that stays active and, for the player ship only, plays its sound, unlocks the
 * AlternativeRoads achievement and hides the linked barrier.
 */
using UnityEngine;


public class BarrierKey : ABonus
{
    public TrackBarrier barrier;

    void Start()
    {
        // The clip name is fixed here, replacing whatever sound was set in the inspector.
        sound = "barrier_key";
        audioS = PoolManager.Instance.getSound(sound);
    }

    public override void execute()
    {
        sound = "barrier_key";
        hiddenable = false;

        if (ship is PlayerShip)
        {
            RaceSfxPlayer.Instance.playInterruptedSound(audioS, PoolManager.Instance.smallPointBonusVol);
            GameManager.Instance.AchievementManager.AlternativeRoads.Unlocked = true;
            barrier.hide();
        }
    }
}
