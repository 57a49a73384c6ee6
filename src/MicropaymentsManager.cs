/*
 * Asset that holds the list of micropayment plugins, the index of the one in use, and the shop
 * item assets. MenuShop and QuickShop create the current plugin's wrapper types on first read and
 * cache them. MenuShop also receives the money, unlock, exchangeable item assets and the plugin's
 * additional data. With no valid index, both return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Micropayments manager, stores micropayments data.
/// </summary>
public class MicropaymentsManager : ScriptableObject
{
	/// <summary>
	/// List of all available micropayment systems.
	/// </summary>
	public List<MicropaymentPluginInfo> Micropayments;

	/// <summary>
	/// A value of -1 means none is selected. CurrentPlugin returns null for any index outside 0 to
	/// Count minus 1.
	/// </summary>
	[SerializeField]
	private int _currentMicropaymentIndex = -1;

	/// <summary>
	/// Current micropayment index.
	/// </summary>
	public int CurrentMicropaymentIndex
	{
		get
		{
			return _currentMicropaymentIndex;
		}
		protected set
		{
			_currentMicropaymentIndex = value;
		}
	}

	public UnlockLevelsItem[] unlocks;
	public UnlockGameItem unlockGame;
	public ExchangeableMoneyItem[] exchangeablePacks;
	public MoneyItem[] moneys;
	public RocketsItem rockets;
	public GunAmmoItem gun;
	public MinesItem mines;
	public NitroItem nitros;
	public ShieldItem shields;
	public QuickRespawnItem respawns;

	/// <summary>
	/// Current micropayment info.
	/// </summary>
	public MicropaymentPluginInfo CurrentPlugin
	{
		get
		{
			if (CurrentMicropaymentIndex < 0 || CurrentMicropaymentIndex >= Micropayments.Count)
			{
				return null;
			}
			return Micropayments[CurrentMicropaymentIndex];
		}
		// A value not in the list leaves the index unchanged; with duplicate entries, IndexOf
		// picks the first.
		set
		{
			if (Micropayments.Contains(value))
			{
				CurrentMicropaymentIndex = Micropayments.IndexOf(value);
			}
		}
	}

	/// <summary>
	/// Not serialized, so the cache is not saved with the asset and is rebuilt on the first read
	/// after a load.
	/// </summary>
	[NonSerialized]
	private MenuShop _menuShopInstance;

	/// <summary>
	/// Menu shop singleton instance.
	/// </summary>
	public MenuShop MenuShop
	{
		get
		{
			// Built only once, so a later change of CurrentPlugin does not replace the cached
			// shop.
			if (_menuShopInstance == null && CurrentPlugin != null)
			{
				_menuShopInstance = CurrentPlugin.MenuShop;
				_menuShopInstance.moneys = moneys;
				_menuShopInstance.unlocks = unlocks;
				_menuShopInstance.unlockGame = unlockGame;
				_menuShopInstance.AdditionalData = CurrentPlugin.GetAdditionalData();
				_menuShopInstance.exchangeables = exchangeablePacks;
			}
			return _menuShopInstance;
		}
	}

	[NonSerialized]
	private QuickShopModel _quickShopInstance;

	/// <summary>
	/// Quick shop singleton instance.
	/// </summary>
	public QuickShopModel QuickShop
	{
		get
		{
			if (_quickShopInstance == null && CurrentPlugin != null)
			{
				_quickShopInstance = CurrentPlugin.QuickShop;
			}
			return _quickShopInstance;
		}
	}
	
	/// <summary>
	/// Ensures the list exists before CurrentPlugin reads its Count.
	/// </summary>
	private void OnEnable()
	{
		if (Micropayments == null)
		{
			Micropayments = new List<MicropaymentPluginInfo>();
		}
	}
}
