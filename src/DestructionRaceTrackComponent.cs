/*
 * Destruction race track. init builds a per-track key, loads the saved stars and creates a
 * DestructionRace with the serialized lap count, which has no initializer and is zero unless set.
 * checkScore reports a first place to single-player progress and raises the stars. updateLeague
 * adds points to each ship by its place, and walkover forces the player to last before scoring.
 */
using System;
using UnityEngine;

[Serializable]
public class DestructionRaceTrackComponent : ATrackComponent
{
    public int laps;
    public DestructionRaceTrackComponent()
    {
    }

    public override void init(string additionalName)
    {
        this.AdditionalName = String.Format("{0}{1}destructionRaceStars", GameManager.Instance.tracks[trackIndex].name, additionalName);
        // Loaded into the field, not through RaceStars, so loading does not save the value again.
        raceStars = PreferencesWrapper.loadIntPropery(AdditionalName);
        this.raceRules = new DestructionRace(laps);
    }

    public override String Name()
    {
        return "destructionRace";
    }

    public override string description()
    {
        return "destructionDescription";
    }

    public override string watermarkDescription()
    {
        return "destructionRaceWatermarkDescription";
    }

    public override void checkScore()
    {
        int place = this.RaceRules.Player.Stats.Place;

        // A win both marks the track as won in single-player progress and sets three stars. Lower
        // places raise the stars only over worse stored values.
        if (place == 1)
        {
            GameManager.Instance.singlePlayer.PlayerWonTrack(trackIndex);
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
        foreach (Ship ship in this.RaceRules.Ships)
        {
            foreach (LeagueProfile profile in league.Scoreboard)
            {
                if (ship.name == profile.getProfileName())
                {
                    // Places 1 to 5 map to 10, 7, 3, 1 and 0 points, and a place of 0 or below
                    // adds nothing.
                    profile.LeaguePoints += ship.Stats.Place >= 1 ? ATrackComponent.SCORES[ship.Stats.Place - 1] : 0;
                }
            }
        }
    }

    public override void walkover(CupLeague league)
    {
        int playerIndex = 0;

        for (int i = 0, stop = this.RaceRules.Ships.Length; i < stop; i++)
        {
            if (this.RaceRules.Ships[i] == this.RaceRules.Player)
            {
                playerIndex = this.RaceRules.Ships[i].Stats.Place;
                // Example with five ships: a player in 3rd becomes 5th here, and playerIndex keeps
                // the 3.
                this.RaceRules.Ships[i].Stats.Place = this.RaceRules.Ships.Length;
            }
        }

        for (int i = 0, stop = this.RaceRules.Ships.Length; i < stop; i++)
        {
            if (this.RaceRules.Ships[i].Stats.Place == this.RaceRules.Ships.Length && this.RaceRules.Ships[i] != this.RaceRules.Player)
            {
                // Without this swap two ships would share place 5 and nobody would hold the
                // player's old place.
                this.RaceRules.Ships[i].Stats.Place = playerIndex;
            }
        }
        this.updateLeague(league);
    }
}
