using System.Collections.Generic;
using UnityEngine;

public interface IRankingServer
{
    /// <summary>
    /// Gets or sets the parent.
    /// </summary>
    /// <value>The parent.</value>
    AServer Parent { get; set; }

    /// <summary>
    /// The table is returned directly, while GetRankingFromRace returns void.
    /// </summary>
    List<RankingPosition> GetPositionTable();

    void SendRaceResults(RankingPosition position);

    void GetRankingFromRace(int trackType, int raceMode, bool weaklyOnly);
}
