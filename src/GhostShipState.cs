/// <summary>
/// Five ship states stored in a single byte, with values 0 through 4.
/// </summary>
public enum GhostShipState : byte
{
    NORMAL = 0,
    JUMP = 1,
    FASTMOVE = 2,
    DESTROYED = 3,
    RESPAWNED = 4
}
