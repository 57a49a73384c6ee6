/*
 * A quick-shop wrapper whose item properties read straight from
 * GameManager.Instance.MicropaymentsManager. init fills items with the consumables, respawns and
 * money packs, and hands each item this wrapper. Purchases go through ShopWrapper.buyItem, which
 * broadcasts OnBuyEvent; each item's buyEvent then checks the id and applies the purchase to
 * PlayerShip, which must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class QuickShopModel : ShopWrapper
{
	protected PlayerShip playerShip;
	
	public RocketsItem rockets
	{
		get {
			return GameManager.Instance.MicropaymentsManager.rockets;
		}
	}
	
	public GunAmmoItem gun
	{
		get {
			return GameManager.Instance.MicropaymentsManager.gun;
		}
	}
	
	public MinesItem mines
	{
		get {
			return GameManager.Instance.MicropaymentsManager.mines;
		}
	}
	
	public NitroItem nitros
	{
		get {
			return GameManager.Instance.MicropaymentsManager.nitros;
		}
	}
	
	public ShieldItem shields
	{
		get {
			return GameManager.Instance.MicropaymentsManager.shields;
		}
	}
	
	public QuickRespawnItem respawns
	{
		get {
			return GameManager.Instance.MicropaymentsManager.respawns;
		}
	}
	
	/// <summary>
	/// Builds a new array on every read: regular money items first, then the exchangeable packs
	/// cast to MoneyItem. The cast throws if a pack is not a MoneyItem.
	/// </summary>
	public MoneyItem[] moneys
	{
		get {
			List<MoneyItem> moneys = new List<MoneyItem>();
			for (int i = 0; i < GameManager.Instance.MicropaymentsManager.moneys.Length; i++) {
				moneys.Add(GameManager.Instance.MicropaymentsManager.moneys[i]);
			}
			for (int i = 0; i < GameManager.Instance.MicropaymentsManager.exchangeablePacks.Length; i++) {
				moneys.Add((MoneyItem)GameManager.Instance.MicropaymentsManager.exchangeablePacks[i]);
			}
			return moneys.ToArray();
		}
	}
	
	private int _quickRespawnBaseHard;
	private int _quickRespawnBaseSoft;
	
	/// <summary>
	/// Clearing first keeps items from holding duplicates. Each item.init call adds that item's
	/// buyEvent to OnBuyEvent.
	/// </summary>
	public override void init ()
	{
		items.Clear();
		
		items.Add (GameManager.Instance.MicropaymentsManager.rockets);
		items.Add (GameManager.Instance.MicropaymentsManager.gun);
		items.Add (GameManager.Instance.MicropaymentsManager.mines);
		items.Add (GameManager.Instance.MicropaymentsManager.nitros);
		items.Add (GameManager.Instance.MicropaymentsManager.shields);
		items.Add (GameManager.Instance.MicropaymentsManager.respawns);
		// Base respawn prices are captured here and restored by BuyQuickRespawn.
		_quickRespawnBaseHard = GameManager.Instance.MicropaymentsManager.respawns.HardPrice;
		_quickRespawnBaseSoft = GameManager.Instance.MicropaymentsManager.respawns.SoftPrice;
		foreach (var item in moneys) {
			items.Add (item);
		}
		
		foreach (IBuyable item in items) {
			item.init (this);
		}
	}
	
	public PlayerShip PlayerShip {
		get {
			return playerShip;
		}
		set {
			playerShip = value;
		}
	}
	
	/// <summary>
	/// Resets respawn prices to their base values before and after the buy. Any change made to them
	/// between calls, or during the buy, is undone.
	/// </summary>
	public void BuyQuickRespawn () {
		respawns.HardPrice = _quickRespawnBaseHard;
		respawns.SoftPrice = _quickRespawnBaseSoft;
		buyItem (respawns.getID());
		respawns.HardPrice = _quickRespawnBaseHard;
		respawns.SoftPrice = _quickRespawnBaseSoft;
	}

	public override void buyItem (string itemId)
	{
		base.buyItem (itemId);
	}
	
	/// <summary>
	/// Returns the first item whose id equals itemId, or null when none matches.
	/// </summary>
	public IBuyable GetItem(string itemId)
	{
		return items.Find(b => b.getID().Equals(itemId));
	}
	
	public MenuShop GetMenuShop () {
		return GameManager.Instance.shop;
	}
}
