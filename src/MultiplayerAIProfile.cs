/*
 * Spawns an AI racer as a networked ship, taking its ship and name from a RacerProfile and its
 * strength from a DifficultLevel.
 */
using UnityEngine;

public class MultiplayerAIProfile : ARacerProfile
{
	private DifficultLevel _difficultyLevel;
	private RacerProfile _originalProfile;
	private int _position;
	
	public MultiplayerAIProfile ( RacerProfile originalProfile, DifficultLevel dificultyLevel, int position )
	{
		_originalProfile = originalProfile;
		_difficultyLevel = dificultyLevel;
		_position = position;
	} 
	
	public override Ship initCurrentShip ()
	{
		MultiplayerShip aiShip = (MultiplayerShip)AMultiplayerObject.InstantiateMultiplayerObject("Multiplayer Ship Controller", "MultiplayerShip");
		// Skin 0 is always used; the call order is create, upgrades, position, init, then name.
		aiShip.CallRemoteFunction( "CreateShip", new object[] { _originalProfile.shipIndex, 0, true } );
		
		// Armor is a percentage: an aiArmorMultiplier of 120 becomes 1.2. Gun, rocket and loot
		// boosts stay at 0, and speed is passed unscaled.
		float armor = _difficultyLevel.aiArmorMultiplier / 100.0f;
		float gunDmg = 0;
		float rocketDmg = 0;
		int lootRange = 0;
		float shipSpeed = _difficultyLevel.aiSpeedValueChanger;
		
		aiShip.CallRemoteFunction( "InitUpgrades", new object[] { armor, gunDmg, rocketDmg, lootRange, shipSpeed } );
		
		aiShip.CallRemoteFunction( "AddShipToGameOnPosition", new object[] { _position } );
		aiShip.CallRemoteFunction( "InitShip", new object[] { } );
		aiShip.CallRemoteFunction( "SetShipName", new object[] { _originalProfile.name } );
		
		return aiShip.Ship;
	}
}
