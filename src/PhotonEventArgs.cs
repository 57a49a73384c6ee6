/*
 * Wraps Photon EventData so it can be passed through a standard .NET event.
 */
using System;
using ExitGames.Client.Photon;

public class PhotonEventArgs: EventArgs
{
    public PhotonEventArgs(EventData eventData)
    {
        EventData = eventData;
    }

    public EventData EventData { get; private set; }
}
