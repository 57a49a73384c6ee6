using System;

/// <summary>
/// Game counter event args
/// </summary>
public class GameCounterEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the GameCounterEventArgs class
    /// </summary>
    /// <param name="counter">Counter</param>
    public GameCounterEventArgs(int counter)
    {
        // The counter is stored unchanged, with no range check.
        this.Counter = counter;
    }

    /// <summary>
    /// Gets game counter
    /// </summary>
    public int Counter { get; private set; }
}
