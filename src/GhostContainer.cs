/*
 * Holds a list of timed ghost samples, each recording position, rotation, turn, lap, checkpoint
 * and movement flags at a time from the start.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostContainer : MonoBehaviour {
    public List<GhostInterpolation> interpolations = new List<GhostInterpolation>();

    public GhostInterpolation[] Interpolations
    {
        get
        {
            // Returns a new array on each read, but the samples in it are the same objects.
            return interpolations.ToArray();
        }
    }
}

[System.Serializable]
public class GhostInterpolation
{
    public float timeFromStart;
    public Vector3 point;
    public Vector3 rotation;
    public float turn;
    public int lap;
    public int checkpoint;
    public bool isJumping;
    public bool isFastMoving;
    public bool isDestroyed;
}
