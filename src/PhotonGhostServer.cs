/*
 * Sends ghost uploads and download requests over the parent PhotonServer's peer and turns the
 * server's answering events into C# events. The constructor subscribes to the parent's
 * EventRecived, so the handler sees every event the parent raises and keeps only the ghost codes.
 * Both senders return silently while the parent is disconnected, so no answer event follows then.
 */
using System;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using Gp6;

/// <summary>
/// Ghost uploads and downloads through the Photon server. A download answers with one GhostData
/// event per ghost and then one GhostRaceParameters event.
/// </summary>
public class PhotonGhostServer: IGhostServer
{
    public event EventHandler<GhostData> GhostDataObtained;

    public event EventHandler<GhostRaceParameters> GhostRaceParametersObtained;

    public PhotonGhostServer(PhotonServer parent)
    {
        this.Parent = parent;
        parent.EventRecived += HandleEventRecived;
    }

    /// <summary>
    /// Typed as AServer, but both senders cast it to PhotonServer to reach its Peer, so they need a
    /// PhotonServer here.
    /// </summary>
    public AServer Parent { get; set; }

    public void Download(int track, int[] allowedShips)
    {
        if (!Parent.IsConnected) return;

        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, track);
        _parameters.Add(1, allowedShips);

        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.DownloadGhosts, _parameters, true, 0, true);
    }

    /// <summary>
    /// Sends the samples flattened in the GhostData layout: positions and rotations three floats a
    /// sample.
    /// </summary>
    public void SendData(int startingPosition, int track, int ship, float time, GhostInterpolation[] data)
    {
        if (!Parent.IsConnected) return;

        // Each sample field becomes its own array; an empty data array sends every key with empty
        // arrays.
        int count = data.Length;
        var times = new float[count];
        // Vector components are interleaved, with sample i at 3i to 3i+2. With two samples,
        // positions has six floats and the second sample's x, y, z sit at 3, 4, 5.
        var positions = new float[3 * count];
        var rotations = new float[3 * count];
        var turns = new float[count];
        var laps = new int[count];
        var checkpoints = new int[count];
        var isJumping = new bool[count];
        var isFastMoving = new bool[count];
        var isDestroyed = new bool[count];

        for (int i = 0; i < count; i++)
        {
            times[i] = data[i].timeFromStart;
            positions[3 * i] = data[i].point.x;
            positions[3 * i + 1] = data[i].point.y;
            positions[3 * i + 2] = data[i].point.z;
            rotations[3 * i] = data[i].rotation.x;
            rotations[3 * i + 1] = data[i].rotation.y;
            rotations[3 * i + 2] = data[i].rotation.z;
            turns[i] = data[i].turn;
            laps[i] = data[i].lap;
            checkpoints[i] = data[i].checkpoint;
            isJumping[i] = data[i].isJumping;
            isFastMoving[i] = data[i].isFastMoving;
            isDestroyed[i] = data[i].isDestroyed;
        }

        // Keys 0 to 3 carry the race's single values, and 4 to 12 carry the per-sample arrays in
        // the order they were filled above.
        var _parameters = new Dictionary<byte, object>();
        _parameters.Add(0, startingPosition);
        _parameters.Add(1, track);
        _parameters.Add(2, ship);
        _parameters.Add(3, time);
        _parameters.Add(4, times);
        _parameters.Add(5, positions);
        _parameters.Add(6, rotations);
        _parameters.Add(7, turns);
        _parameters.Add(8, laps);
        _parameters.Add(9, checkpoints);
        _parameters.Add(10, isJumping);
        _parameters.Add(11, isFastMoving);
        _parameters.Add(12, isDestroyed);

        (Parent as PhotonServer).Peer.OpCustom((byte)OperationCode.SendGhostData, _parameters, true, 0, true);
    }

    void HandleEventRecived(object sender, PhotonEventArgs e)
    {
        var p = e.EventData.Parameters;
        switch (e.EventData.Code)
        {
            // Decoding expects key 0 to be a string, 1 to 3 ints, 4 a float, 5 to 8 float arrays,
            // 9 and 10 int arrays and 11 to 13 bool arrays. A value of another type makes its cast
            // throw before any subscriber is told.
            case (byte)OperationCode.GhostData:
                // Keys follow the GhostData constructor's arguments in order.
                var ghost = new GhostData((string)p[0], (int)p[1], (int)p[2], (int)p[3], (float)p[4],
                    (float[])p[5], (float[])p[6], (float[])p[7], (float[])p[8], (int[])p[9], (int[])p[10],
                    (bool[])p[11], (bool[])p[12], (bool[])p[13]);
                // With no subscriber, the decoded ghost is dropped.
                if (GhostDataObtained != null)
                    GhostDataObtained(this, ghost);
                break;
            case (byte)OperationCode.GhostRaceParameters:
                if (GhostRaceParametersObtained != null)
                    GhostRaceParametersObtained(this, new GhostRaceParameters((int)p[0]));
                break;
            // Other event codes reach this handler too, since it listens to all of the parent's
            // events, and are ignored.
            default:
                break;
        }
    }
}
