/*
 * A TrackSlot subtype whose only addition is requiring a HUDButton on the same object.
 */
using UnityEngine;

[RequireComponent(typeof (HUDButton))]
public class MultiplayerTrackSlot : TrackSlot
{

}
