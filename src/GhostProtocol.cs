/*
 * Serializable record of a ghost run: track, ship and position indexes, username, time and
 * interpolation data. Each public field has a matching property. id is private, so serializers
 * that read only public fields, such as Unity's, leave it out, and it can be reached only through
 * Id.
 */
using System;

[Serializable]
public class GhostProtocol
{
    private long id;

    public int trackIndex;

    public int shipIndex;

    public int positionIndex;

    public string username;

    public float time;

    public GhostInterpolation[] interpolations;

    public long Id
    {
        get { return id; }
        set { id = value; }
    }

    public GhostInterpolation[] Interpolations
    {
        get { return interpolations; }
        set { interpolations = value; }
    }

    public int PositionIndex
    {
        get { return positionIndex; }
        set { positionIndex = value; }
    }

    public int ShipIndex
    {
        get { return shipIndex; }
        set { shipIndex = value; }
    }

    public int TrackIndex
    {
        get { return trackIndex; }
        set { trackIndex = value; }
    }

    public string Username
    {
        get { return username; }
        set { username = value; }
    }

    public float Time
    {
        get { return time; }
        set { time = value; }
    }
}
