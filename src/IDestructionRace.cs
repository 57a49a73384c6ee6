/*
 * Keeps destruction counts per ship and recomputes positions from a given array of ships.
 */
using System.Collections.Generic;

public interface IDestructionRace
{
    Dictionary<Ship, int> DestructionsPerShip { get; }

    DestructionRacePositionChecker FinalPositionchecker { get; }

    void updatePositionCheck(Ship[] ships);
}
