/*
 * Moves the player ship back to its own entry in the tutorial race's StartingPositions, using the
 * race's ShipsRoot. It is skipped when no PlayerShip exists.
 */
using System;

[Serializable]
public class SetPlayerToStartingPosition : TutorialAction
{
    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        
        if (ship != null)
        {
            var race = (TutorialRace)GameManager.Instance.CurrentModel.RaceRules;
            race.ShipsRoot.setElementToPosition(race.StartingPositions[ship], ship);
        } 
    }
}
