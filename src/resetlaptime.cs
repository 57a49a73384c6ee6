/*
 * Writes the time since level load into the player's last LapTime entry, or adds it as the first
 * entry when the list is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class ResetLapTime : TutorialAction
{
    public override void Execute()
    {
        var ship = (PlayerShip)UnityEngine.Object.FindObjectOfType(typeof(PlayerShip));
        if (ship != null)
        {
            if (ship.Stats.LapTime.Count == 0)
            {
                ship.Stats.LapTime.Add(Time.timeSinceLevelLoad);
            }
            else
            {
                ship.Stats.LapTime[ship.Stats.LapTime.Count - 1] = Time.timeSinceLevelLoad;
            }
        }
    }
}
