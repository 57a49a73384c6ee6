// Stand-in for the Photon client's listener interface, event data and enums (ExitGames.Client.Photon), written for this project's callers.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte { Udp }

    public enum DebugLevel : byte { OFF, ERROR }

    public enum StatusCode
    {
        Connect,
        Disconnect,
        ExceptionOnConnect,
        TimeoutDisconnect,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic,
        EncryptionEstablished,
        EncryptionFailedToEstablish,
        QueueOutgoingReliableWarning,
        QueueOutgoingUnreliableWarning,
        QueueIncomingReliableWarning,
        QueueIncomingUnreliableWarning,
        QueueSentWarning
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters;
    }

    // The in-process servers answer with events only, so no response is ever built.
    public class OperationResponse
    {
    }
}
