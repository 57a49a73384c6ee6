/*
 * Holds the player's currencies and ships, and which ship is selected in menus versus current for
 * racing. It saves each change and raises events. setDataSaver must run first: it loads points and
 * indices and passes the saver to every ship. The index setters, and in ChinaF2P the point
 * setters, write through that saver. Menus move SelectedIndex and promote it with buySelectedShip
 * or makeSelectedCurrent. initCurrentShip then builds the ship at CurrentIndex and adds its
 * enabled upgrades to the spawned PlayerShip's stats.
 */
using System;
using UnityEngine;

/// <summary>
/// Player profile.
/// </summary>
[System.Serializable]
public class PlayerProfile : ARacerProfile, IDataComposite
{
	public int smallPointsPerKill = 100;
	
	private int smallPoints;
	private int bigPoints;
		
	public PlayerShipProfile[] playerShips;
	
	/// <summary>
	/// currentIndex is the ship used in races and selectedIndex the one shown in the ship browser;
	/// both index playerShips.
	/// </summary>
	private int currentIndex, selectedIndex;

	public event EventHandler BigPointsChanged;
	public event EventHandler SmallPointsChanged;
	public event EventHandler<InsuficientFoundsEventArgs> InsufficientFounds;
	
	public int BestRank 
	{
		get 
		{
			// Kept in preferences, not in the data saver, and defaults to 5 when never saved.
			return PreferencesWrapper.loadIntPropery("BestRank", 5);
		}
		set
		{
			PreferencesWrapper.savePropery("BestRank", value);
		}
	}

	public virtual void OnInsufficientFounds( InsuficientFoundsEventArgs e )
	{
		// The delegate is copied to a local before the null check, so a handler removed between
		// check and call cannot cause a null invocation.
		EventHandler<InsuficientFoundsEventArgs> handler = InsufficientFounds;
		if( handler != null )
			handler( this, e );
	}
	
	protected virtual void OnBigPointsChanged (EventArgs e)
	{
		EventHandler handler = BigPointsChanged;
		if( handler != null )
			handler( this, e );
	}
	
	protected virtual void OnSmallPointsChanged (EventArgs e)
	{
		EventHandler handler = SmallPointsChanged;
		if( handler != null )
			handler( this, e );
	}
	
	private IDataSaver dataSaver;
	
	public void setDataSaver( IDataSaver saver )
	{
		dataSaver = saver;
		
		// Only ChinaF2P reads points from the saver; otherwise they come from preferences. The two
		// indices always come from the saver.
		if (GameManager.Instance.GameDeployType == GameType.ChinaF2P)
		{
			smallPoints = dataSaver.loadIntPropery( "smallPoints" );
			bigPoints = dataSaver.loadIntPropery( "bigPoints" );
		}
		else
		{
			smallPoints = PreferencesWrapper.loadIntPropery( "smallPoints" );
			bigPoints = PreferencesWrapper.loadIntPropery( "bigPoints" );
		}
		currentIndex = dataSaver.loadIntPropery( "currentIndex" );
		selectedIndex = dataSaver.loadIntPropery( "selectedIndex" );
		
		foreach( PlayerShipProfile ship in playerShips )
		{ 
			ship.setDataSaver( dataSaver );
		}
	}
	
	public int BigPoints
	{
		get
		{
			return bigPoints;
		}
		set
		{
			bigPoints = value;
			
			// A negative value clamps to 0 with a warning. The clamped value is saved to the same
			// store setDataSaver read from, and BigPointsChanged fires last.
			if( bigPoints < 0 )
			{
				bigPoints = 0;
				Debug.LogWarning( "Probowalo ustawic ujemna wartosc diamentow - resetujemy do 0" );
			}
			
			if( GameManager.Instance.GameDeployType == GameType.ChinaF2P )
				dataSaver.savePropery( "bigPoints", bigPoints );
			else
				PreferencesWrapper.savePropery( "bigPoints", bigPoints );
			
			OnBigPointsChanged( EventArgs.Empty );
		}
	}
	
	public int SmallPoints
	{
		get
		{
			return smallPoints;
		}
		set
		{
			// Only increases count toward GoldenAvatar gold, using the raw difference before
			// clamping: going from 100 to 250 adds 150, and decreases add nothing.
			if( value > smallPoints )
				GameManager.Instance.AchievementManager.GoldenAvatar.Gold += (value - smallPoints);

			smallPoints = value;
			
			// Clamping, storage choice and the event follow the same rules as BigPoints.
			if( smallPoints < 0 )
			{
				smallPoints = 0;
				Debug.LogWarning( "Probowalo ustawic ujemna wartosc hajsu - resetujemy do 0" );
			}
			
			if( GameManager.Instance.GameDeployType == GameType.ChinaF2P )
				dataSaver.savePropery( "smallPoints", smallPoints );
			else
				PreferencesWrapper.savePropery( "smallPoints", smallPoints );
				
			OnSmallPointsChanged( EventArgs.Empty );
		}
	}
	
	public PlayerShipProfile Selected
	{
		get
		{
			return playerShips[ SelectedIndex ];
		}		
	}

	public PlayerShipProfile Current
	{
	    get
		{
            // Steps backward from currentIndex, wrapping from 0 to the last ship, until it finds
            // an unlocked ship. With ship 0 unlocked, ship 1 locked and currentIndex 1, it returns
            // ship 0. If it gets back to the start, it logs an error and returns that ship. The
            // field changes directly, so the data saver never sees the new index.
            int _tempCurrentIndex = currentIndex;
            while (!playerShips[currentIndex].IsUnlocked)
            {
                currentIndex--;
                if (currentIndex < 0)
                {
                    currentIndex = playerShips.Length - 1;
                }

                if (_tempCurrentIndex == currentIndex)
                {
                    Debug.LogError(
                        "Player don't have any ships unlocked " +
                        (GameManager.Instance.multiplayer.IsActive ? "in multiplayer mode!" : "in singleplayer mode!")
                        );
                    break;
                }
            }

		    return playerShips[currentIndex];
		}		
	}
	
	public int CurrentIndex
	{
		get
		{
			return currentIndex;
		}
		protected set
		{
			// Every assignment is saved at once, so dataSaver must already be set.
			currentIndex = value;
			
			dataSaver.savePropery( "currentIndex", currentIndex );
		}
	}
	
	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		protected set
		{
			selectedIndex = value;
			
			dataSaver.savePropery( "selectedIndex", selectedIndex );
		}
	}
	
	/// <summary>
	/// Try to buy selected ship. Do nothing if player can't afford it.
	/// </summary>
	public bool buySelectedShip()
	{
		// Selected.buy decides whether the purchase happens; on success the ship becomes current
		// straight away.
		if( Selected.buy() )
		{
			makeSelectedCurrent();
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Makes the selected ship be current.
	/// </summary>
	public void makeSelectedCurrent()
	{
		// Locked ships are never promoted, and CurrentIndex is then left unchanged.
		if( Selected.IsUnlocked ) CurrentIndex = SelectedIndex;
	}
	
	/// <summary>
	/// Makes the current ship be seleted - used by GUI.
	/// </summary>
	public void selectCurrentShip()
	{
		SelectedIndex = CurrentIndex;
	}
	
	/// <summary>
	/// Selects next ship (don't change current ship)
	/// </summary>
	public void nextShip()
	{
		// Wraps past the last ship: with 5 ships, index 4 becomes 0.
		SelectedIndex = (SelectedIndex + 1) % playerShips.Length;
	}
	
	/// <summary>
	/// Selects previous ship (don't change current ship)
	/// </summary>
	public void prevShip()
	{
		// The decrement goes through the setter, so from 0 it saves -1 before the line below saves
		// the last index.
		SelectedIndex--;
		if( SelectedIndex < 0 ) SelectedIndex = playerShips.Length -1;
	}
	
	/// <summary>
	/// Changes the selected ship skin.
	/// </summary>
	public void changeSelectedShipSkin()
	{
		Selected.nextSkin();
	}
	
	/// <summary>
	/// Buys selected ship upgrade - does nothing if ship is locked
	/// </summary>
	/// <returns>
	/// The ship upgrade.
	/// </returns>
	public bool buySelectedUpgrade( string key )
	{
		// A locked selection returns false without trying to buy.
		if( Selected.IsUnlocked )
			return Selected.Upgrades[key].buy();
		
		return false;
	}
	
	public string currentShipName()
	{
		// Reads CurrentIndex directly rather than through Current, so there is no locked-ship
		// fallback here or in getCurrentShipSkin.
		return playerShips[ CurrentIndex ].getShipProfile().shipName;
	}
	
	public Texture getCurrentShipSkin()
	{
		return playerShips[ CurrentIndex ].Skin;
	}

	public override Ship initCurrentShip()
	{
		GameObject shipInstance;

		// The multiplayer mode's IsActive flag decides which instance variant the ship profile
		// returns.
		if (GameManager.Instance.multiplayer.IsActive)
		{
			shipInstance = playerShips[ CurrentIndex ].getShipProfile().getMultiplayerShipInstance();
		}
		else
		{
			shipInstance = playerShips[ CurrentIndex ].getShipProfile().getShipInstance();
		}

		PlayerShip player = shipInstance.AddComponent<PlayerShip>();
		
		shipInstance.name = name;

		//TUNING UPGRADES
		
		//Armor upgrade
		if( playerShips[ CurrentIndex ].Upgrades["armor"].IsEnable )
		{
			// Armor, gun, rocket and mine upgrades are percentages added to multipliers: a value
			// of 20 adds 0.2.
			player.ShipEnergy.ArmorMultiplier += playerShips[ CurrentIndex ].Upgrades["armor"].getUpgradeValue() / 100.0f;
		}
		
		//Damage upgrades
		if( playerShips[ CurrentIndex ].Upgrades["gundmg"].IsEnable )
		{
			player.ShipFight.gun.DamageMultiplier += playerShips[ CurrentIndex ].Upgrades["gundmg"].getUpgradeValue() / 100.0f;
		}
		
		if( playerShips[ CurrentIndex ].Upgrades["rocketdmg"].IsEnable )
		{
			player.ShipFight.rockets.DamageMultiplier += playerShips[ CurrentIndex ].Upgrades["rocketdmg"].getUpgradeValue() / 100.0f;
		}
		
		if( playerShips[ CurrentIndex ].Upgrades["minedmg"].IsEnable )
		{
			player.ShipFight.mines.DamageMultiplier += playerShips[ CurrentIndex ].Upgrades["minedmg"].getUpgradeValue() / 100.0f;
		}
		
		//Loot range upgrade
		if( playerShips[ CurrentIndex ].Upgrades["spoints"].IsEnable )
		{
			// Loot range is added unscaled to the small points multiplier.
			player.SmallPointsMultiplier += playerShips[ CurrentIndex ].Upgrades["spoints"].getUpgradeValue();
		}
		
		//Speed upgrade
		if( playerShips[ CurrentIndex ].Upgrades["speed"].IsEnable )
		{
			// The same value raises normal, trigger and nitro top speeds, so a value of 5 lifts
			// each by 5.
			player.ShipMovement.mode.maxSpeed += playerShips[ CurrentIndex ].Upgrades["speed"].getUpgradeValue();
			player.ShipMovement.mode.maxTriggerSpeed += playerShips[ CurrentIndex ].Upgrades["speed"].getUpgradeValue();
			player.ShipMovement.mode.maxNitroSpeed += playerShips[ CurrentIndex ].Upgrades["speed"].getUpgradeValue();
		}

		// The current shader, shadow and detail settings are applied to the new ship before it is
		// returned.
		GameManager.Instance.settings.QualityManager.SetQualityOfHierarchy(shipInstance);
		
		return player;
	}
}
