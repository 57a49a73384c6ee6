using System;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using Gp6;

/// <summary>
/// Race results and ranking tables through the Photon server. The last table received is kept
/// until the next one arrives.
/// </summary>
public class PhotonRankingServer: IRankingServer
{
    private List<RankingPosition> positionTable = new List<RankingPosition>();

    /// <summary>
    /// Raised when GetPositionTable holds the table asked for by GetRankingFromRace.
    /// </summary>
    public event Action tabbleReady;

    public PhotonRankingServer(PhotonServer parent)
    {
        this.Parent = parent;
        parent.EventRecived += HandleEventRecived;
    }

    public AServer Parent { get; set; }

    public List<RankingPosition> GetPositionTable()
    {
        return positionTable;
    }

    /// <summary>
    /// The server files the result under the logged in user's name.
    /// </summary>
    public void SendRaceResults(RankingPosition position)
    {
        if (!Parent.IsConnected) return;

        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, position.Track);
        _parameters.Add(1, position.Mode);
        _parameters.Add(2, position.Time);
        _parameters.Add(3, position.Kills);

        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.SendRaceResults, _parameters, true, 0, true);
    }

    /// <summary>
    /// raceMode 0 is the speed ranking (time ascending), 1 the kill ranking (kills descending).
    /// </summary>
    public void GetRankingFromRace(int trackType, int raceMode, bool weaklyOnly)
    {
        if (!Parent.IsConnected) return;

        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, trackType);
        _parameters.Add(1, raceMode);
        _parameters.Add(2, weaklyOnly);

        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.GetRankingFromRace, _parameters, true, 0, true);
    }

    void HandleEventRecived(object sender, PhotonEventArgs e)
    {
        if (e.EventData.Code != (byte)OperationCode.GetRankingFromRace) return;

        var parameters = e.EventData.Parameters;
        var names = (string[])parameters[2];
        var times = (float[])parameters[3];
        var kills = (int[])parameters[4];

        var table = new List<RankingPosition>();
        for (int i = 0; i < names.Length; i++)
        {
            var position = new RankingPosition(names[i], times[i], kills[i]);
            position.Track = (int)parameters[0];
            position.Mode = (int)parameters[1];
            table.Add(position);
        }
        positionTable = table;

        if (tabbleReady != null)
            tabbleReady();
    }
}
