/*
 * Event arguments holding an array of names, stored as given by the constructor.
 */
using System;

public class UserJoinedArgs : EventArgs
{
    public UserJoinedArgs(string[] names)
    {
        Names = names;
    }

    public string[] Names
    {
        get;
        protected set;
    }
}
