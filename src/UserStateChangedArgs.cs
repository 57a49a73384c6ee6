/*
 * Event arguments holding a names array and a states array, both stored as given without checking
 * their lengths.
 */
using System;

public class UserStateChangedArgs : EventArgs
{
    public UserStateChangedArgs(string[] names, bool[] states)
    {
        Names = names;
        States = states;
    }

    public string[] Names
    {
        get;
        protected set;
    }

    public bool[] States
    {
        get;
        protected set;
    }
}
