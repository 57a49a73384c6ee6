/*
 * QuickShopModel variants that send real-money packs to the Telecom or Unicom store and leave
 * every other item to the base purchase logic.
 */
using UnityEngine;
using System.Linq;
using System;

[System.Serializable]
public class TelecomQuickShop : QuickShopModel {
	public TelecomQuickShop():base() {
	}
	
	public override void init()
	{
		base.init();	
	}
	
	public override void buyItem (string itemId)
	{
		// Unknown ids return silently. A MoneyItem not listed in exchangeablePacks is bought
		// through TelecomStore; anything else, exchangeable packs included, goes to base.buyItem.
		var item = items.FirstOrDefault(i => i.getID().Equals(itemId));
		if(item == null)
		{
			return;
		}
		if(item is MoneyItem
			&& !GameManager.Instance.MicropaymentsManager.exchangeablePacks.Contains(item))
		{
			TelecomStore.Instance.purchase(itemId);
		}
		else 
		{
			base.buyItem(itemId);
		}
	}
}

[System.Serializable]
public class UnicomQuickShop : QuickShopModel {
	public UnicomQuickShop():base() {
	}
	
	public override void init()
	{
		base.init();	
	}
	
	public override void buyItem (string itemId)
	{
		// Same routing as the Telecom shop, but money packs go to UnicomWrapper.
		var item = items.FirstOrDefault(i => i.getID().Equals(itemId));
		if(item == null)
		{
			return;
		}
		if(item is MoneyItem
			&& !GameManager.Instance.MicropaymentsManager.exchangeablePacks.Contains(item))
		{
			UnicomWrapper.Instance.purchase(itemId);
		}
		else 
		{
			base.buyItem(itemId);
		}
	}
}
