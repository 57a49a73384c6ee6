// Stands in for the game's Photon server application: recorded ghosts, stored and served per track and ship.
using System.Collections.Generic;
using System.Linq;
using Gp6;

public class GhostStore
{
    // A race has five start positions: the ghosts take at most four, the player the one left.
    public const int MaxGhosts = 4;
    public readonly List<GhostData> Ghosts = new List<GhostData>();

    public bool Handle(Session s, OperationCode code, Dictionary<byte, object> p)
    {
        switch (code)
        {
            case OperationCode.SendGhostData:
                var ghost = new GhostData(s.UserName, (int)p[0], (int)p[1], (int)p[2], (float)p[3],
                    (float[])p[4], (float[])p[5], (float[])p[6], (float[])p[7], (int[])p[8], (int[])p[9],
                    (bool[])p[10], (bool[])p[11], (bool[])p[12]);
                // A named user keeps only the best run per track and ship.
                var old = ghost.Username.Length == 0 ? null : Ghosts.FirstOrDefault(g =>
                    g.Username == ghost.Username && g.Track == ghost.Track && g.Ship == ghost.Ship);
                if (old != null && old.Time <= ghost.Time) return true;
                Ghosts.Remove(old);
                Ghosts.Add(ghost);
                return true;
            case OperationCode.DownloadGhosts:
                int track = (int)p[0];
                var ships = (int[])p[1];
                var used = new List<int>();
                // The fastest runs first, one per start position, never the asker's own.
                foreach (var g in Ghosts.Where(g => g.Track == track && ships.Contains(g.Ship)
                    && (s.UserName.Length == 0 || g.Username != s.UserName)).OrderBy(g => g.Time))
                {
                    if (used.Count == MaxGhosts) break;
                    if (used.Contains(g.StartingPosition)) continue;
                    used.Add(g.StartingPosition);
                    s.Send(OperationCode.GhostData, g.Username, g.StartingPosition, g.Track, g.Ship, g.Time, g.Times,
                        g.Positions, g.Rotations, g.Turns, g.Laps, g.Checkpoints, g.IsJumping, g.IsFastMoving, g.IsDestroyed);
                }
                int position = 0;
                while (used.Contains(position))
                    position++;
                s.Send(OperationCode.GhostRaceParameters, position);
                return true;
            default:
                return false;
        }
    }
}
