/*
 * Trigger that steers the entering ship toward a point ahead of directionPoint and, depending on
 * the flags, changes its correction multiplier; it stays active.
 */
using UnityEngine;

public class DirectionTrigger : ABonus {
    public Transform directionPoint;
    public bool changePlayerCorrectionMultiplier = false, changeEnemyCorrectionMultiplier = false;
    public float distancePrecision = 30.0f, playerCorrectionMultiplier = 30.0f, enemyCorrectionMultiplier = 30.0f;

    public override void execute() {
        hiddenable = false;
        if(directionPoint != null) {
            if(changePlayerCorrectionMultiplier && ship is PlayerShip) {
                // The race's player value is used only once that player has started; before that
                // the enemy value applies.
                ship.ShipMovement.CorrectionMultiplier = GameManager.Instance.CurrentModel.RaceRules.Player.IsStarted ? 
                    playerCorrectionMultiplier : enemyCorrectionMultiplier;
            }
            else if(changeEnemyCorrectionMultiplier && ship.Control is AiControl) {
                // The float Random.Range includes both ends, so a value of 30 gives a multiplier
                // from 25 to 35.
                ship.ShipMovement.CorrectionMultiplier = enemyCorrectionMultiplier + UnityEngine.Random.Range(-5f, 5f);
            }
            // With distancePrecision 30, the target lies 30 units along directionPoint's forward
            // axis; this and Origin apply to every ship, whatever the flags.
            ship.ShipMovement.Direction = directionPoint.position + directionPoint.forward * distancePrecision;
            ship.ShipMovement.Origin = transform.position;
        }
    }
}
