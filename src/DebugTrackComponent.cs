/*
 * Debug mode that uses a DebugRace, returns fixed labels and tracks no stars. init ignores its
 * argument, and the scoring and league hooks are empty.
 */
using System;
using UnityEngine;

public class DebugTrackComponent : ATrackComponent
{
    public DebugTrackComponent()
    {
    }

    public override void init(string additionalName)
    {
        this.raceRules = new DebugRace();
    }

    public override String Name()
    {
        return "Debug";
    }

    public override string description()
    {
        return "rozstawianie waypointow";
    }

    public override string watermarkDescription()
    {
        return string.Empty;
    }

    public override void checkScore()
    {
    }

    public override void updateLeague(CupLeague league)
    {
    }

    public override void walkover(CupLeague league)
    {
        // Only logs a message, so league points stay unchanged.
        Debug.Log("Ten stan prawdopodobnie nigdy sie nie wydarzy, no bo jak? tryb debug w pucharach?");
    }
}
