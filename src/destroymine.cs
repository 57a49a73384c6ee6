/*
 * Condition fulfilled when damage from the player's weapons leaves a TrackMine with HP at or below
 * zero. InitializeCondition hooks the gun's damage event directly. It also hooks the rocket and
 * mine UsedEvents, so each launched IDestroyer gets the same damage handler and is recorded.
 * FinalizeCondition detaches all of these and clears the list, so the two must be called in pairs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class DestroyMine : TutorialCondition
{
    [NonSerialized]
    private PlayerShip _ship;
    [NonSerialized]
    private bool _killed;
    [NonSerialized]
    private List<IDestroyer> _destroyers;

    public override void InitializeCondition()
    {
        _killed = false;
        _ship = (PlayerShip)FindObjectOfType(typeof(PlayerShip));
        _ship.ShipFight.gun.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _ship.ShipFight.rockets.UsedEvent += RocketUsedHandler;
        _ship.ShipFight.mines.UsedEvent += MineUsedHandler;

        // The list persists between runs, so a repeat initialization clears it instead of
        // allocating a new one.
        if (_destroyers == null)
        {
            _destroyers = new List<IDestroyer>();
        }
        else
        {
            _destroyers.Clear();
        }
    }

    public override bool IsConditionFulfill()
    {
        return _killed;
    }

    private void HandleDealtDamadgeEvent(object sender, DamadgeDealtEventArgs e)
    {
        //set flag only if a mine gets destroyed
        if (!(e.Target is TrackMine))
        {
            return;
        }
        // Tests at or below zero, so a hit that takes HP from 5 to 0 counts.
        if (e.Target.HP <= 0)
        {
            _killed = true;
        }
    }

    private void RocketUsedHandler(IDestroyer destroyer)
    {
        destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _destroyers.Add(destroyer);
    }

    public override void FinalizeCondition()
    {
        _ship.ShipFight.gun.DealtDamadgeEvent -= HandleDealtDamadgeEvent;
        _ship.ShipFight.mines.UsedEvent -= MineUsedHandler;
        _ship.ShipFight.rockets.UsedEvent -= RocketUsedHandler;

        foreach (var idestroyer in _destroyers)
        {
            idestroyer.DealtDamadgeEvent -= HandleDealtDamadgeEvent;
        }
        _destroyers.Clear();
    }

    private void MineUsedHandler(IDestroyer destroyer)
    {
        destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
        _destroyers.Add(destroyer);
    }
}
