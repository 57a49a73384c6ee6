using System;

/// <summary>
/// Ghost race parameters
/// </summary>
public class GhostRaceParameters : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the GhostRaceParameters class
    /// </summary>
    /// <param name="position">Position</param>
    public GhostRaceParameters(int position)
    {
        // The position is stored unchanged, with no range check.
        this.Position = position;
    }

    /// <summary>
    /// Gets ghost player position
    /// </summary>
    public int Position { get; private set; }
}
