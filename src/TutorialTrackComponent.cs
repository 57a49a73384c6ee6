/*
 * Tutorial mode that creates a TutorialRace and returns fixed labels. init ignores its argument
 * and loads no stars, and the scoring, league and walkover hooks are all empty.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialTrackComponent : ATrackComponent
{
    public TutorialTrackComponent()
    {
    }

    public override void init(string additionalName)
    {
        this.raceRules = new TutorialRace();
    }

    public override String Name()
    {
        return "Tutorial Race";
    }

    public override string description()
    {
        return "Tutorial";
    }

    public override string watermarkDescription()
    {
        return "tutorialRaceWatermarkDescription";
    }

    public override void checkScore()
    {
    }

    public override void updateLeague(CupLeague league)
    {
    }

    public override void walkover(CupLeague league)
    {
    }
}
