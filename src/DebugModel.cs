/*
 * Debug game mode that lets any track be picked and loaded through one shared debug track
 * component, cycling over all tracks in GameManager.Instance.tracks.
 */
using UnityEngine;

public class DebugModel : AModeModel {

    DebugTrackComponent trackComponent;

    public override void init()
    {
        trackComponent = new DebugTrackComponent();
        trackComponent.init("DEBUG");
    }

    public override ATrackComponent CurrentTrackComponent
    {
        get
        {
            return trackComponent;
        }
    }

    public override int getTrackComponentSize()
    {
        return GameManager.Instance.tracks.Length;
    }

    public override Track CurrentTrack
    {
        get
        {
            return GameManager.Instance.tracks[currentTrack];
        }
    }

    public override void nextTrack()
    {
        // Wraps forward: with 4 tracks, index 3 goes to 0.
        currentTrack = (currentTrack + 1) % GameManager.Instance.tracks.Length;
    }

    public override void prevTrack()
    {
        currentTrack--;
        // Wraps backward: from index 0 it goes to the last track.
        if (currentTrack < 0) currentTrack = GameManager.Instance.tracks.Length - 1;
    }

    public override void loadLevel()
    {
        GameManager.Instance.CurrentModel = this;
        GameManager.Instance.load();
    }

    public override SingleplayerMode.AiSpeedModifier GetAiSpeedModifier()
    {
        // Always uses the single-player AI modifier; there is no per-mode override here.
        return GameManager.Instance.singlePlayer.AiModifier;
    }
}
