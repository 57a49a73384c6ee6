/*
 * Event data naming the destructible target of dealt damage; only subclasses can reassign Target.
 */
using System;
using UnityEngine;

public class DamadgeDealtEventArgs : EventArgs
{
    public DamadgeDealtEventArgs(IDestructable target)
    {
        Target = target;
    }

    public IDestructable Target { get; protected set; }
}
