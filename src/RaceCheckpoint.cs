/*
 * Checkpoint trigger that records the ship's last checkpoint and offroad state and stays active.
 * It lazily finds its neighbours among checkpoints with the same isOffroad value, wrapping at the
 * ends of the index range, and caches both the neighbours and the distances to them.
 */
using UnityEngine;
using System.Linq;
using System;

public class RaceCheckpoint : ABonus {
    public int index;
    public bool isOffroad = false;
    private RaceCheckpoint _nextCheckpoint;
    RaceCheckpoint prevCheckpoint;
    float _distanceToPreviousCheckpoint;
    float _distanceToNextCheckpoint;

    public override void execute() {
        // Checkpoints stay active so every ship can pass them on every lap.
        hiddenable = false;
        ship.Stats.IsOffroad = isOffroad;
        ship.Stats.LastCheckpoint = this;
    }

    public RaceCheckpoint NextCheckpoint
    {
        get {
            if(_nextCheckpoint == null) {
                // Only active checkpoints on the same route, offroad or not, are searched; this
                // checkpoint is always among them, so the list is never empty.
                var checkpoints = ((RaceCheckpoint[])FindObjectsOfType(typeof(RaceCheckpoint))).Where(ch => ch.isOffroad == isOffroad).ToList();
	            RaceCheckpoint checkpoint = checkpoints.FirstOrDefault(ch => ch.index == this.index + 1);
                
	            if(checkpoint == null) {
		            // Wraps to the lowest index: with indices 0 to 4, the next after 4 is 0. With
		            // a single checkpoint, the result is the checkpoint itself.
		            checkpoint = checkpoints.OrderBy(ch => ch.index).ElementAt(0);
	            }
            
                _nextCheckpoint = checkpoint;
            }

            return _nextCheckpoint;
        }
    }

    public RaceCheckpoint PrevCheckpoint {
        get {
            if(prevCheckpoint == null) {
                var checkpoints = ((RaceCheckpoint[])FindObjectsOfType(typeof(RaceCheckpoint))).Where(ch => ch.isOffroad == isOffroad).ToList();
	            RaceCheckpoint checkpoint = checkpoints.FirstOrDefault(ch => ch.index == this.index - 1);

	            if(checkpoint == null) {
		            // Wraps to the highest index: with indices 0 to 4, the previous before 0 is 4.
		            checkpoint = checkpoints.OrderByDescending(ch => ch.index).ElementAt(0);
	            }

                prevCheckpoint = checkpoint;
            }

            return prevCheckpoint;
        }
    }

    public float DistanceToPreviousCheckpoint {
        get {
            // A value below 0.01 counts as not yet computed, so a real distance that small is
            // recalculated on every call.
            if (Math.Abs(_distanceToPreviousCheckpoint) < .01f) {
                RaceCheckpoint prevChckpnt = PrevCheckpoint;
                _distanceToPreviousCheckpoint = Vector3.Distance(this.transform.position, prevChckpnt.transform.position);
            }
            return _distanceToPreviousCheckpoint;
        }
    }

    public float DistanceToNextCheckpoint {
        get {
            if (Math.Abs(_distanceToNextCheckpoint) < .01f) {
                RaceCheckpoint nxtChckpnt = NextCheckpoint;
                _distanceToNextCheckpoint = Vector3.Distance(this.transform.position, nxtChckpnt.transform.position);
            }
            return _distanceToNextCheckpoint;
        }
    }
}
