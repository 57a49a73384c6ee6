/*
 * Condition fulfilled when the PlayerShip passes the RaceCheckpoint whose index equals
 * CheckpointIndex. InitializeCondition resets the flag and subscribes to every checkpoint's
 * BonusTakenEvent. FinalizeCondition removes those handlers from the same array.
 */
using System;
using UnityEngine;

[Serializable]
public class CheckpointReached : TutorialCondition
{
    [NonSerialized]
    private RaceCheckpoint[] _checkpoints;
    [NonSerialized]
    private bool _checkpointReached;

    public int CheckpointIndex;

    public override void InitializeCondition()
    {
        _checkpointReached = false;
        _checkpoints = (RaceCheckpoint[]) FindObjectsOfType(typeof(RaceCheckpoint));
        
        foreach (var abonus in _checkpoints)
        {
            abonus.BonusTakenEvent += HandleBonusTakenEvent;
        }
    }

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e)
    {
        // Casts the sender to RaceCheckpoint, because the checkpoint reaches this handler only as
        // the sender.
        if (e.Ship is PlayerShip && ((RaceCheckpoint)sender).index == CheckpointIndex)
        {
            _checkpointReached = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach (var abonus in _checkpoints)
        {
            abonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _checkpointReached;
    }
}
