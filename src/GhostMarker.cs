/*
 * Records a player's run as a series of timed samples and sends them to the ghost server. The
 * three setters fill the GhostProtocol with start slot, ship and track. recording starts a
 * coroutine that, while IsRecording is true, stores position, rotation, tilt, checkpoint, lap and
 * the flags kept by the event handlers once every GhostShip.TIME_STEP seconds. save sends the
 * samples together with TotalTime, so TotalTime has to be set before save is called.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GhostMarker : MonoBehaviour {
    PlayerShip player;
    bool isRecording;
    float totalTime;
    bool isJumping;
    bool isFastMoving;
    bool isDestroyed;
    List<GhostInterpolation> interpolations = new List<GhostInterpolation>();
    GhostProtocol gp = new GhostProtocol();

    void Awake() {
        // The player is looked up in Awake, so this component has to sit on a GameObject that has
        // a PlayerShip.
        player = gameObject.GetComponent<PlayerShip>();
    }

    public void setPosition (int pos) {
        gp.PositionIndex = pos;
    }

    public void setShip(int ship) {
        gp.ShipIndex = ship;
    }

    public void setTrack(int track) {
        gp.TrackIndex = track;
    }
    

    IEnumerator recordingCor () {
        while (isRecording) {
            // The wait comes before each sample, so the first sample is taken one TIME_STEP after
            // start, and clearing IsRecording during a wait still lets that pending sample be
            // added.
            yield return new WaitForSeconds(GhostShip.TIME_STEP);
            var gi = new GhostInterpolation();
            gi.timeFromStart = player.Stats.TotalTime;
            gi.point = player.transform.position;
            gi.rotation = player.transform.rotation.eulerAngles;
            gi.turn = player.ShipMovement.modelAnimation.Tilt;
            // Checkpoint 0 is stored until the player has passed a checkpoint.
            gi.checkpoint = player.Stats.LastCheckpoint != null ? player.Stats.LastCheckpoint.index : 0;
            gi.lap = player.Stats.Lap;
            gi.isJumping = isJumping;
            gi.isFastMoving = isFastMoving;
            gi.isDestroyed = isDestroyed;
            interpolations.Add (gi);
        }
    }

    public void recording () {
        StartCoroutine (recordingCor ());
    }

    public void save () {
        if (string.IsNullOrEmpty (gp.username)) {
            // A protocol without a username takes the device name.
            gp.username = SystemInfo.deviceName;
        }
        // Runs slower than the track's ghostMaximumTime are dropped without sending anything.
        if (TotalTime > GameManager.Instance.tracks [gp.TrackIndex].ghostMaximumTime)
            return;
        player.Stats.TotalTime = player.Stats.TotalTime;
        gp.Interpolations = interpolations.ToArray ();
        GameManager.Instance.server.GhostServer.SendData (gp.PositionIndex, gp.TrackIndex, gp.ShipIndex, TotalTime, gp.Interpolations);
    }

    public bool IsRecording {
        get {
            return isRecording;
        }
        set {
            isRecording = value;
        }
    }

    public float TotalTime {
        get {
            return totalTime;
        }
        set {
            totalTime = value;
        }
    }

    public void healthHandler(int health) {
        // Only a health of exactly zero marks the ship destroyed; respawnHandler clears the flag
        // again.
        if (health == 0) {
            isDestroyed = true;
        }
    }

    public void respawnHandler() {
        isDestroyed = false;
    }

    public void jumpHandler(bool isJumping) {
        this.isJumping = isJumping;
    }

    public void movementHandler(MovementSpeedMode.MovementType type) {
        // Any movement mode other than NORMAL counts as fast moving.
        if (type != MovementSpeedMode.MovementType.NORMAL) {
            isFastMoving = true;
        } else {
            isFastMoving = false;
        }
    }
}
