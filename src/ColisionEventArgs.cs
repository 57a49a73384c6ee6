/*
 * Carries a Unity Collision as standard EventArgs for collision event handlers.
 */
using UnityEngine;
using System;


public class ColisionEventArgs : EventArgs
{
    public ColisionEventArgs(Collision other)
    {
        Other = other;
    }

    public Collision Other { get; protected set; } 
}
