/*
 * Returns every ship listed in the tutorial race's StartingPositions to its recorded position
 * through the race's ShipsRoot.
 */
using System;

[Serializable]
public class SetAllShipsToStartingPosition : TutorialAction
{
    public override void Execute()
    {
        foreach (var ship in ((TutorialRace)GameManager.Instance.CurrentModel.RaceRules).StartingPositions)
        {
            ((TutorialRace)GameManager.Instance.CurrentModel.RaceRules).ShipsRoot.setElementToPosition(ship.Value, ship.Key);
        }
    }
}
