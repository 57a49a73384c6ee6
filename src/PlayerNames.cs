/*
 * Event arguments carrying an array of player names, stored as given by the constructor.
 */
using System;

public class PlayerNames : EventArgs
{
    public PlayerNames(string[] names)
    {
        Names = names;
    }

    public string[] Names
    {
        get;
        protected set;
    }
}
