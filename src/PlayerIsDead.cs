/*
 * Tutorial condition that latches once the player's ship reports health at or below zero, after
 * which it stays fulfilled.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerIsDead : TutorialCondition {
    [NonSerialized]
    private PlayerShip ship;
    [NonSerialized]
    private bool wasDead;

    public override bool IsConditionFulfill() {
        return wasDead;
    }

    public override void InitializeCondition() {
        ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        ship.ShipEnergy.OnHealthEvent += PlayerHealthChanged;
    }

    public override void FinalizeCondition() {
        ship.ShipEnergy.OnHealthEvent -= PlayerHealthChanged;
        // Finalizing clears the latch, so the next initialization does not start out already
        // fulfilled.
        wasDead = false;
    }
    
    void PlayerHealthChanged(int currentHp) {
        if(currentHp <= 0) {
            wasDead = true;
        }
    }
}
