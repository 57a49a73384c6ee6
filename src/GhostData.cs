using System;

/// <summary>
/// Ghost data event arguments
/// </summary>
public class GhostData : EventArgs
{
	/// <summary>
	/// Initializes a new instance of the <see cref="GhostData"/> class
	/// </summary>
	/// <param name="username">Username</param>
	/// <param name="startingPosition">Starting position</param>
	/// <param name="track">Track</param>
	/// <param name="ship">Ship</param>
	/// <param name="time">Time</param>
	/// <param name="times">Times</param>
	/// <param name="positions">Positions</param>
	/// <param name="rotations">Rotations</param>
	/// <param name="turns">Turns</param>
	/// <param name="laps">Laps</param>
	/// <param name="checkpoints">Checkpoints</param>
	/// <param name="isJumping">Jumps</param>
	/// <param name="isFastMoving">Fast movings</param>
	/// <param name="isDestroyed">Destroys</param>
	public GhostData(string username, int startingPosition, int track, int ship, float time, float[] times, float[] positions, float[] rotations, float[] turns, int[] laps, int[] checkpoints, bool[] isJumping, bool[] isFastMoving, bool[] isDestroyed)
	{
		// The arrays are stored by reference without checking their lengths. Consumers index them
		// per sample, so they are expected to line up.
		this.Username = username;
		this.StartingPosition = startingPosition;
		this.Track = track;
		this.Ship = ship;
		this.Time = time;
		this.Times = times;
		this.Positions = positions;
		this.Rotations = rotations;
		this.Turns = turns;
		this.Laps = laps;
		this.Checkpoints = checkpoints;
		this.IsJumping = isJumping;
		this.IsFastMoving = isFastMoving;
		this.IsDestroyed = isDestroyed;
	}

    /// <summary>
    /// Gets username
    /// </summary>
    public string Username { get; private set; }

    /// <summary>
    /// Gets starting position
    /// </summary>
    public int StartingPosition { get; private set; }

    /// <summary>
    /// Gets track
    /// </summary>
    public int Track { get; private set; }

    /// <summary>
    /// Gets ship
    /// </summary>
    public int Ship { get; private set; }

    /// <summary>
    /// Gets time
    /// </summary>
    public float Time { get; private set; }

    /// <summary>
    /// Gets positions
    /// </summary>
    public float[] Positions { get; private set; }

    /// <summary>
    /// Gets rotations
    /// </summary>
    public float[] Rotations { get; private set; }

    /// <summary>
    /// Gets turns
    /// </summary>
    public float[] Turns { get; private set; }

    /// <summary>
    /// Gets laps
    /// </summary>
    public int[] Laps { get; private set; }

    /// <summary>
    /// Gets checkpoints
    /// </summary>
    public int[] Checkpoints { get; private set; }

    /// <summary>
    /// Gets jumps
    /// </summary>
    public bool[] IsJumping { get; private set; }

    /// <summary>
    /// Gets fast movings
    /// </summary>
    public bool[] IsFastMoving { get; private set; }

    /// <summary>
    /// Gets destroys
    /// </summary>
    public bool[] IsDestroyed { get; private set; }

	/// <summary>
	/// Gets times
	/// </summary>
	public float[] Times { get; private set; }
}
