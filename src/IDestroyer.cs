/*
 * A damage source that exposes its owning Ship, its damage amount and a damage-dealt event.
 */
using System;

public interface IDestroyer
{
	event EventHandler<DamadgeDealtEventArgs> DealtDamadgeEvent;
    Ship Owner { get; }
    float Damage { get; }
}
