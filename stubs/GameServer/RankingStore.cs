// Stands in for the game's Photon server application: race results and the rankings made from them.
using System;
using System.Collections.Generic;
using System.Linq;
using Gp6;

public class RankingStore
{
    public readonly List<KeyValuePair<DateTime, RankingPosition>> Results = new List<KeyValuePair<DateTime, RankingPosition>>();
    public Func<DateTime> Clock = () => DateTime.UtcNow;

    public bool Handle(Session s, OperationCode code, Dictionary<byte, object> p)
    {
        switch (code)
        {
            case OperationCode.SendRaceResults:
                if (s.Account == null) return true;
                var result = new RankingPosition((int)p[0], (int)p[1], (float)p[2], (int)p[3]);
                result.UserName = s.UserName;
                Results.Add(new KeyValuePair<DateTime, RankingPosition>(Clock(), result));
                return true;
            case OperationCode.GetRankingFromRace:
                int track = (int)p[0], mode = (int)p[1];
                var since = (bool)p[2] ? Clock().AddDays(-7) : DateTime.MinValue;
                // Each user's best result: mode 0 ranks by time ascending, mode 1 by kills descending.
                var table = Results.Where(r => r.Key >= since && r.Value.Track == track && r.Value.Mode == mode)
                    .Select(r => r.Value).GroupBy(r => r.UserName).Select(g => Best(g, mode)).ToList();
                table = (mode == 1 ? table.OrderByDescending(r => r.Kills) : table.OrderBy(r => r.Time)).ToList();
                s.Send(OperationCode.GetRankingFromRace, track, mode, table.Select(r => r.UserName).ToArray(),
                    table.Select(r => r.Time).ToArray(), table.Select(r => r.Kills).ToArray());
                return true;
            default:
                return false;
        }
    }

    static RankingPosition Best(IEnumerable<RankingPosition> results, int mode)
    {
        return (mode == 1 ? results.OrderByDescending(r => r.Kills) : results.OrderBy(r => r.Time)).First();
    }
}
