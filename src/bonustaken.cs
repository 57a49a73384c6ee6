/*
 * Condition fulfilled once a PlayerShip takes a pickup bonus. InitializeCondition resets the flag
 * and subscribes to every ABonus in the scene whose type is one of the six listed kinds.
 * FinalizeCondition unsubscribes from that same array, so it must follow initialization.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class BonusTaken : TutorialCondition
{
    [NonSerialized]
    private ABonus[] _bonuses;

    [NonSerialized]
    private bool _bonusTaken;

    public override void InitializeCondition()
    {
        _bonusTaken = false;
        // Bonuses spawned after this call are not in the array and are not observed.
        _bonuses = ((ABonus[]) FindObjectsOfType(typeof(ABonus))).Where(bonus => (bonus is EnergyBonus || bonus is GunBonus || bonus is MinesBonus || bonus is NitroBonus || bonus is ShieldBonus || bonus is SmallPointsBonus)).ToArray();

        foreach (var abonus in _bonuses)
        {
            abonus.BonusTakenEvent += HandleBonusTakenEvent;
        }
    }

    private void HandleBonusTakenEvent(object sender, BonusTakenEventArgs e)
    {
        if (e.Ship is PlayerShip)
        {
            _bonusTaken = true;
        }
    }

    public override void FinalizeCondition()
    {
        foreach (var abonus in _bonuses)
        {
            abonus.BonusTakenEvent -= HandleBonusTakenEvent;
        }
    }

    public override bool IsConditionFulfill()
    {
        return _bonusTaken;
    }
}
