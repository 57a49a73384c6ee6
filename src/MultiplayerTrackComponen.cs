/*
 * Multiplayer race track that creates a MultiplayerRace. It loads stars under the
 * "multilayerRaceStars" suffix shared with ChinaKillTrackComponent, so both read and write one
 * count for a given track and additionalName. Stars rise by place, and the league and walkover
 * hooks are empty.
 */
using System;
using UnityEngine;

public class MultiplayerTrackComponen : ATrackComponent
{
    public MultiplayerTrackComponen()
    {
    }

    public override void init(string additionalName)
    {
        this.AdditionalName = String.Format("{0}{1}multilayerRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        this.raceRules = new MultiplayerRace();
    }

    public override String Name()
    {
        return "multiplayerRaceWatermarkDescription";
    }

    public override string description()
    {
        return "multik";
    }

    public override string watermarkDescription()
    {
        return "multiplayerRaceWatermarkDescription";
    }

    public override void checkScore()
    {
        // Stars only rise: 1st gives 3, 2nd gives 2 unless 3 is stored, and 3rd gives 1 only over
        // 0.
        int place = this.RaceRules.Player.Stats.Place;

        if (place == 1)
        {
            this.RaceStars = 3;
        }
        else if (place == 2 && this.RaceStars != 3)
        {
            this.RaceStars = 2;
        }
        else if (place == 3 && this.RaceStars == 0)
        {
            this.RaceStars = 1;
        }
    }

    public override void updateLeague(CupLeague league)
    {
    }

    public override void walkover(CupLeague league)
    {
    }
}
