/*
 * Condition that reports itself fulfilled on every check.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoCondition : TutorialCondition
{
    public override bool IsConditionFulfill()
    {
        return true;
    }
}
