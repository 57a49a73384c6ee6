/*
 * Binds the benchmark mode to a BenchmarkRace and returns fixed labels. init ignores its argument
 * and loads no stars, and the scoring, league and walkover hooks do nothing, so RaceStars stays
 * zero.
 */
using System;
using UnityEngine;

[Serializable]
public class BenchmarkTrackComponent : ATrackComponent
{
    public BenchmarkTrackComponent()
    {
    }

    public override void init(string additionalName)
    {
        this.raceRules = new BenchmarkRace();
    }

    public override String Name()
    {
        return "Benchmark";
    }

    public override string description()
    {
        return "Benchmark Track";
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
	}
}
