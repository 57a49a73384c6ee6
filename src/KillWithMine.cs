/*
 * Tutorial condition met when a mine used by the player's ship damages something other than a
 * TrackMine and leaves it at zero hit points or fewer. Each used mine is subscribed and listed,
 * and each detaches and is unlisted on its first damage report, so FinalizeCondition only has to
 * detach mines that never hit anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class KillWithMine : TutorialCondition {
	[NonSerialized]
	private PlayerShip _ship;
	[NonSerialized]
	private bool _killed;
	[NonSerialized]
	private List<IDestroyer> _destroyers;

	public override void InitializeCondition() {
		_killed = false;
		_ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
		_ship.ShipFight.mines.UsedEvent += MineUsedHandler;
		if(_destroyers == null) {
			_destroyers = new List<IDestroyer>();
		}
		else {
			_destroyers.Clear();
		}
	}

	public override void FinalizeCondition() {
		_ship.ShipFight.mines.UsedEvent -= MineUsedHandler;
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

	private void MineUsedHandler(IDestroyer destroyer) {
		destroyer.DealtDamadgeEvent += HandleDealtDamadgeEvent;
		_destroyers.Add(destroyer);
	}

	private void HandleDealtDamadgeEvent(object sender, DamadgeDealtEventArgs e) {
		((IDestroyer)sender).DealtDamadgeEvent -= HandleDealtDamadgeEvent;
		_destroyers.Remove((IDestroyer)sender);
		// A TrackMine hit still ends tracking of that mine but never counts as a kill.
		if(e.Target is TrackMine) {
			return;
		}
		if(e.Target.HP <= 0) {
			_killed = true;
		}

	}
}
