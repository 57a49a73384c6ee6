/*
 * Spawns the local player's networked ship from the PlayerProfile's ship at CurrentIndex. It sends
 * remote calls in a fixed order: create with ship and skin, upgrades, position, init, then name.
 */
using UnityEngine;

public class MultiplayerProfile : ARacerProfile
{
	private PlayerProfile _profile;
	
	public MultiplayerProfile ( PlayerProfile player )
	{
		_profile = player;
	}
	
	public override Ship initCurrentShip ()
	{
		MultiplayerShip multiplayerShip = (MultiplayerShip)AMultiplayerObject.InstantiateMultiplayerObject("Multiplayer Ship Controller", "MultiplayerShip");
		// This reads CurrentIndex directly, not Current, so there is no fallback to an unlocked
		// ship.
		multiplayerShip.CallRemoteFunction( "CreateShip", new object[] { _profile.playerShips[_profile.CurrentIndex].shipIndex,
																		_profile.playerShips[_profile.CurrentIndex].SkinIndex,
																		false } );
		
		// Each disabled upgrade contributes 0. Enabled armor, gun and mine values are percentages
		// (25 becomes 0.25), while loot range and speed are sent unscaled.
		float armor = _profile.playerShips[_profile.CurrentIndex].Upgrades["armor"].IsEnable ? _profile.playerShips[_profile.CurrentIndex].Upgrades["armor"].getUpgradeValue() / 100.0f : 0;
		float gunDmg = _profile.playerShips[_profile.CurrentIndex].Upgrades["gundmg"].IsEnable ? _profile.playerShips[_profile.CurrentIndex].Upgrades["gundmg"].getUpgradeValue() / 100.0f : 0;
		float rocketDmg = _profile.playerShips[_profile.CurrentIndex].Upgrades["minedmg"].IsEnable ? _profile.playerShips[_profile.CurrentIndex].Upgrades["minedmg"].getUpgradeValue() / 100.0f : 0;
		int lootRange = _profile.playerShips[_profile.CurrentIndex].Upgrades["spoints"].IsEnable ? _profile.playerShips[_profile.CurrentIndex].Upgrades["spoints"].getUpgradeValue() : 0;
		float shipSpeed = _profile.playerShips[_profile.CurrentIndex].Upgrades["speed"].IsEnable ? _profile.playerShips[_profile.CurrentIndex].Upgrades["speed"].getUpgradeValue() : 0;
		
		multiplayerShip.CallRemoteFunction( "InitUpgrades", new object[] { armor, gunDmg, rocketDmg, lootRange, shipSpeed } );
		
		// The server's player id serves as the start position, and the server username becomes the
		// ship name.
		multiplayerShip.CallRemoteFunction( "AddShipToGameOnPosition", new object[] { GameManager.Instance.server.MultiplayerGame.PlayerId } );
		multiplayerShip.CallRemoteFunction( "InitShip", new object[] { } );
		multiplayerShip.CallRemoteFunction( "SetShipName", new object[] { GameManager.Instance.server.User.Username } );
		
		return multiplayerShip.Ship;
	}
}
