/*
 * Ghost race contract: Download asks for a track and its allowed ships, with replies arriving
 * through the two events, and SendData uploads a recorded run.
 */
using System;

public interface IGhostServer
{
    event System.EventHandler<GhostData> GhostDataObtained;
    event System.EventHandler<GhostRaceParameters> GhostRaceParametersObtained;
    AServer Parent { get; set; }

    void Download(int track, int[] allowedShips);

    void SendData(int startingPosition, int track, int ship, float time, GhostInterpolation[] data);
}
