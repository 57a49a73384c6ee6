/*
 * Two MenuShop variants that send purchases to the Telecom and Unicom store singletons. init
 * subscribes handlers that clear StillInTransaction and report the item with a success flag to
 * OnBuyEvent, then initializes the store. buyItem drops calls while a transaction is pending.
 */
using UnityEngine;
using System;

[System.Serializable]
public class TelecomMenuShop : MenuShop {
	public TelecomMenuShop():base() {
	}
	
	public override void init()
	{
		base.init();
        var tStore = TelecomStore.Instance;
        tStore.OnPurchaseSuccess += (itemID) =>
        {
            StillInTransaction = false;
            if(OnBuyEvent != null)
            {
            	OnBuyEvent(itemID, true);
            }
        };
        tStore.OnPurchaseError += (itemID) =>
        {
            StillInTransaction = false;
            if(OnBuyEvent != null)
            {
            	OnBuyEvent(itemID, false);
            }
        };
        tStore.init();
		// For Telecom, the allowed money packs are replaced with ids "1" to "6".
		AllowedMoneys.Clear();
		AllowedMoneys.Add("1");
		AllowedMoneys.Add("2");
		AllowedMoneys.Add("3");
		AllowedMoneys.Add("4");
		AllowedMoneys.Add("5");
		AllowedMoneys.Add("6");
	}
	
	public override void buyItem (string itemId)
	{
		if(StillInTransaction)
		{
			return;
		}
		StillInTransaction = true;
		// The unlock item goes to unlockGame.buy() instead of the store, and the flag is cleared
		// at once because no store callback follows.
		if(itemId == unlockGame.getID())
		{
			unlockGame.buy();
			StillInTransaction = false;
		}
		else
		{
			TelecomStore.Instance.purchase(itemId);
		}
     }
}

[System.Serializable]
public class UnicomMenuShop : MenuShop {
	public UnicomMenuShop():base() {
	}
	
	public override void init()
	{
		base.init();
        var tStore = UnicomWrapper.Instance;
        tStore.OnPurchaseSuccess += (itemID) =>
        {
            StillInTransaction = false;
            if(OnBuyEvent != null)
            {
            	OnBuyEvent(itemID, true);
            }
        };
        tStore.OnPurchaseError += (itemID) =>
        {
            StillInTransaction = false;
            if(OnBuyEvent != null)
            {
            	OnBuyEvent(itemID, false);
            }
        };
        // Unicom keeps the base allowed money list and has no unlock special case.
        tStore.init();
	}
	
	public override void buyItem (string itemId)
	{
		if(StillInTransaction)
		{
			return;
		}
		StillInTransaction = true;
		// StillInTransaction stays set until UnicomWrapper calls back with success or error.
		UnicomWrapper.Instance.purchase(itemId);
     }
}
