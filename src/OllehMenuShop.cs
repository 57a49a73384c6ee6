/*
 * Buys through OllehStore. init sets the store's appID from AdditionalData, attaches success and
 * error handlers that clear StillInTransaction and raise OnBuyEvent, and then starts the store.
 * buyItem ignores calls while a transaction is open.
 */
using UnityEngine;

[System.Serializable]
public class OllehMenuShop : MenuShop
{
    public override void init()
    {

        base.init();

        OllehStore store = OllehStore.Instance;

        store.appID = AdditionalData["appID"];

        store.OnPurchaseSuccess += delegate(string itemID)
        {
            StillInTransaction = false;
            if (this.OnBuyEvent != null)
            {
                this.OnBuyEvent(itemID, true);
            }
        };

        store.OnPurchaseError += delegate(string itemID)
        {
            StillInTransaction = false;
            if (this.OnBuyEvent != null)
            {
                this.OnBuyEvent(itemID, false);
            }
        };

        store.init();
    }

    public override void buyItem(string itemId)
    {
        // A second call while a purchase is open returns without raising any event.
        if (StillInTransaction) return;

        StillInTransaction = true;

        OllehStore.Instance.purchase(itemId);
    }

}
