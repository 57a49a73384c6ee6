/*
 * Tutorial condition met when a rocket used by the player's ship damages something other than a
 * TrackMine and leaves it at zero hit points or fewer. Each rocket is subscribed and listed when
 * used, and FinalizeCondition detaches every listed rocket and clears the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class KillWithRocket : TutorialCondition {
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _killed;
	[NonSerialized]
	private List<IDestroyer> _destroyers;

	public override void InitializeCondition() {
		_killed = false;
		_ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		_ship.ShipFight.rockets.UsedEvent += RocketUsedHandler;
		if(_destroyers == null) {
			_destroyers = new List<IDestroyer>();
		}
		else {
			_destroyers.Clear();
		}
	}

	public override void FinalizeCondition() {
		_ship.ShipFight.rockets.UsedEvent -= RocketUsedHandler;
		foreach(var destroyer in _destroyers) {
			if(destroyer != null) {
				destroyer.DealtDamadgeEvent -= HandleDealtDamadgeEvent;
			}
		}
		_destroyers.Clear();
	}

	public override bool IsConditionFulfill() {
		return _killed;
	}

	private void RocketUsedHandler(IDestroyer destroyer) {
		destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
		_destroyers.Add(destroyer);
	}

	/// <summary>
	/// Only a rocket's first damage report is judged, because the handler detaches itself from that
	/// rocket before checking.
	/// </summary>
	private void HandleDealtDamadgeEvent(object sender, DamadgeDealtEventArgs e) {
		((IDestroyer)sender).DealtDamadgeEvent -= HandleDealtDamadgeEvent;
		if(e.Target is TrackMine) {
			return;
		}
		if(e.Target.HP <= 0) {
			_killed = true;
		}
	}
}
