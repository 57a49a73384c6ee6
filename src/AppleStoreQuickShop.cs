/*
 * Quick shop that links to the game's menu shop when it is an AppleStoreMenuShop and routes item
 * purchases by ID to the base quick shop. The transaction helpers share the menu shop's pending
 * flag and do nothing when that link is missing.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class AppleStoreQuickShop : QuickShopModel 
{
	private AppleStoreMenuShop		menuShop;

	public override void init ()
	{
		base.init ();

		menuShop = GameManager.Instance.shop as AppleStoreMenuShop;
		if (menuShop == null) 
		{
			Debug.LogWarning ("QuickShop is AppleStoreQuickShop but menu shop isn't AppleStore. Is the plugin set correctly?");
		}
	}

	public override void buyItem (string itemId)
	{
		// An ID matching no item returns without buying anything.
		IBuyable bm = items.FirstOrDefault(i => i.getID().Equals(itemId));
		if (bm == null) {
			return;
		}
		if (bm is MoneyItem 
		    && !GameManager.Instance.MicropaymentsManager.exchangeablePacks.Contains(bm)) 
		{ 
			base.buyItem (itemId);
		} 
		else 
		{
			base.buyItem (itemId);
		}
	}

	private bool	IsTransactionInProcess()
	{
		bool result = false;
		if (menuShop != null) {
			result = menuShop.TransactionPending;
		}
		return result;
	}

	private void	SetTransactionPending()
	{
		if (menuShop != null) {
			menuShop.TransactionPending = true;
		}
	}
}
