/*
 * Event data carrying the ship that took a bonus.
 */
using System;

public class BonusTakenEventArgs : EventArgs {

    public BonusTakenEventArgs(Ship ship) {
        Ship = ship;
    }

    public Ship Ship { get; private set; }
}
