using System;

/// <summary>
/// Alternative race event args
/// </summary>
public class AlternativeRaceEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the AlternativeRaceEventArgs class
    /// </summary>
    /// <param name="alternative">Is alternative</param>
    /// <param name="tracks">Tracks list</param>
    public AlternativeRaceEventArgs(bool alternative, int[] tracks)
    {
        // The tracks array is stored as given, not copied.
        this.Alternative = alternative;
        this.Tracks = tracks;
    }

    /// <summary>
    /// Gets a value indicating whether this is alternative race
    /// </summary>
    public bool Alternative { get; private set; }

    /// <summary>
    /// Gets tracks list
    /// </summary>
    public int[] Tracks { get; private set; }
}
