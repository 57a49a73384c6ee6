/*
 * A menu shop that sends purchases to TStoreManager. StillInTransaction rejects new purchases
 * until the success or failure callback clears it, and each result is forwarded to OnBuyEvent.
 */
using System;

[Serializable]
public class TStoreMenuShop : MenuShop
{
	public TStoreMenuShop ()
	{
		
	}
	
	public override void init ()
	{
		base.init ();
		TStoreManager manager = TStoreManager.Instance;
		// The store manager gets its app id from AdditionalData under "appID".
		manager.appID = AdditionalData["appID"];
		manager.OnPurchaseSuccess += delegate (string itemID) {
			StillInTransaction = false;
			if (OnBuyEvent != null) {
					OnBuyEvent.Invoke (itemID, true);
				}
		};
		manager.OnPurchaseFailed += delegate (string itemID) {
			StillInTransaction = false;
			if (OnBuyEvent != null) {
					OnBuyEvent.Invoke (itemID, false);
				}
		};
		// The manager is initialized after both callbacks are attached.
		manager.init ();
	}

	public override void buyItem (string itemId){
		if(StillInTransaction)
			return;

		StillInTransaction = true;
		TStoreManager.Instance.purchase (itemId);
	}
}
