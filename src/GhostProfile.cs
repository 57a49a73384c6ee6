/*
 * Builds a replay ship from a recorded ghost protocol. The protocol's ship index picks one of the
 * player's ship profiles, and a GhostShip component is added to its multiplayer instance. The
 * recorded interpolations, total time and username are then copied onto it. Protocol must be
 * assigned before any method here is called.
 */
using UnityEngine;

public class GhostProfile : ARacerProfile
{
    private GhostProtocol protocol;

    public GhostProtocol Protocol
    {
        set { protocol = value; }
    }

    public override Ship initCurrentShip()
    {
        // The multiplayer variant of the instance is used even for ghosts.
        GameObject shipInstance = GameManager.Instance.player.playerShips[protocol.ShipIndex].getShipProfile().getMultiplayerShipInstance();
        GhostShip ghostShip = shipInstance.AddComponent<GhostShip>();

        ghostShip.Interpolations = getInterpolations();
        ghostShip.Stats.TotalTime = protocol.Time;

        shipInstance.name = protocol.Username;
        ghostShip.name = protocol.Username;

        GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipInstance);

        return ghostShip;
    }

    public int getPosition()
    {
        return protocol.PositionIndex;
    }

    public GhostInterpolation[] getInterpolations()
    {
        return protocol.Interpolations;
    }
}
