/*
 * Multiplayer destruction track that creates the same MultiplayerDestructionRace type as
 * ChinaKillTrackComponent. It keeps its stars under its own "multilayerDestructRaceStars" suffix,
 * so the two counts stay separate. checkScore raises the stars by place, and the league and
 * walkover hooks are empty.
 */
using System;
using UnityEngine;

public class MultiDestructionRaceTrackComponent : ATrackComponent
{
    public MultiDestructionRaceTrackComponent()
    {
    }

    public override void init(string additionalName)
    {
        this.AdditionalName = String.Format("{0}{1}multilayerDestructRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        this.raceRules = new MultiplayerDestructionRace();
    }

    public override String Name()
    {
        return "multiplayerDestructRaceWatermarkDescription";
    }

    public override string description()
    {
        return "multikDestr";
    }

    public override string watermarkDescription()
    {
        return "multiplayerDestructRaceWatermarkDescription";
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
