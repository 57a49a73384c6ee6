/*
 * Demo game mode that makes one race component per track and copies its lap count, difficulty and
 * player item counts into RaceRules when init runs. The track and difficulty are picked by index,
 * and quitting returns to the demo scene.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class DemoModel : AModeModel {
    DemoRaceTrackComponent[] trackComponents;

    public int Laps = 3;

    public int PlayerGunAmmo = 100;
    public int PlayerRocketsAmmo = 5;
    public int PlayerMines = 5;
    public int PlayerShields = 5;
    public int PlayerQuickRespawns = 5;
    public int PlayerNitros = 5;

    public int CurrentDiffIndex;
    public int CurrentTrackIndex;

    public string DemoSceneName;

    public override void init()
    {
        // One component per track, in the same order, so trackComponents[i] always refers to track
        // i.
        trackComponents = new DemoRaceTrackComponent[GameManager.Instance.tracks.Length];
        for (int i = 0; i < trackComponents.Length; i++)
        {
            trackComponents[i] = new DemoRaceTrackComponent();
            trackComponents[i].trackIndex = i;
            trackComponents[i].init("DemoRaceModel");
        }
        // Values are copied into RaceRules only here, so changing the public fields after init has
        // no effect until init runs again.
        RaceRules.LapPerRace = Laps;
        RaceRules.DifficultLevel = CurrentDiffLevel;
        // RaceRules must be a DemoRace here; the cast throws InvalidCastException for any other
        // rules type.
        var raceRules = (DemoRace) RaceRules;
        raceRules.PlayerGunAmmo = PlayerGunAmmo;
        raceRules.PlayerRocketsAmmo = PlayerRocketsAmmo;
        raceRules.PlayerMines = PlayerMines;
        raceRules.PlayerShields = PlayerShields;
        raceRules.PlayerQuickRespawns = PlayerQuickRespawns;
        raceRules.PlayerNitros = PlayerNitros;
    }
	
    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            // CurrentTrackIndex must be a valid track index, since it indexes the component array
            // directly.
            return trackComponents[CurrentTrackIndex];
        }
    }

    public override int getTrackComponentSize()
    {
        return trackComponents.Length;
    }

    public DifficultLevel CurrentDiffLevel
    {
        get
        {
            // CurrentDiffIndex indexes the shared single-player difficulty list.
            return GameManager.Instance.singlePlayer.diffLevels[CurrentDiffIndex];
        }
    }

    public override void quit()
    {
        GameManager.Instance.LoadDemoScene();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
