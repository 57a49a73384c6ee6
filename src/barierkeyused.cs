/*
 * Condition fulfilled once a PlayerShip takes any BarrierKey found at initialization.
 * InitializeCondition clears the flag and subscribes to each key's BonusTakenEvent.
 * FinalizeCondition unsubscribes from the same array, so it must run after initialization.
 */
using System;
using UnityEngine;

[Serializable]
public class BarierKeyUsed : TutorialCondition
{
	[NonSerialized]
	private BarrierKey[] _keys;
    [NonSerialized]
    private bool _bonusTaken;

	public override void InitializeCondition()
    {
        _bonusTaken = false;
        _keys = (BarrierKey[])FindObjectsOfType(typeof (BarrierKey));
        foreach (var abonus in _keys)
        {
            abonus.BonusTakenEvent += HandleBonusTakenEvent;
        }
    }

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e)
    {
        // A key taken by any other ship does not count.
        if (e.Ship is PlayerShip)
        {
            _bonusTaken = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach (var abonus in _keys)
        {
            abonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }
}
