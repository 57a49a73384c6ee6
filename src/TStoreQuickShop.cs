/*
 * A quick shop that sends money packs to TStoreManager and other items through the base broadcast,
 * sharing the menu shop's StillInTransaction flag.
 */
using System;
using System.Linq;

[System.Serializable]
public class TStoreQuickShop : QuickShopModel
{
	public TStoreQuickShop ()
	{
		
	}
	
	public override void init ()
	{
		base.init ();
	}
	
	public override void buyItem (string itemId)
	{
		if(GetMenuShop().StillInTransaction)
			return;

		// Unknown ids return without setting the flag.
		IBuyable item = items.FirstOrDefault(i => i.getID().Equals(itemId));
		if(item == null)
			return;
		
		// The flag is set before both paths.
		GetMenuShop().StillInTransaction = true;
		if (item is MoneyItem) {
			TStoreManager.Instance.purchase (itemId);
		} else {
			base.buyItem (itemId);
		}
	}
}
