/*
 * Builds an enemy ship from the shared ship list at shipIndex. It uses the multiplayer or
 * single-player instance depending on the active mode, adds a plain Ship component, names it and
 * applies the current quality settings.
 */
using System;
using UnityEngine;

/// <summary>
/// Enemy racer profile.
/// </summary>
[System.Serializable]
public class RacerProfile : ARacerProfile
{
	public int shipIndex;
	
	public ShipProfile getShipProfile()
	{
		// shipIndex must be a valid index into GameManager's ships.
		return GameManager.Instance.ships[shipIndex];
	}
	
	public override Ship initCurrentShip()
	{
		GameObject shipInstance;
		Ship ai;

		if (GameManager.Instance.multiplayer.IsActive)
		{
			shipInstance = getShipProfile().getMultiplayerShipInstance();
		}
		else
		{
			shipInstance = getShipProfile().getShipInstance();
		}
		ai = shipInstance.AddComponent<Ship>();

		shipInstance.name = name;

		GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipInstance);
				
		return ai;
	}
}
