/*
 * Runs Google Play purchases for the menu shop through GoogleIAB and tracks progress in a single
 * flags value. init reads the product ids from items, sets GoogleIAB logging, subscribes handlers
 * to the GoogleIABManager events and then starts GoogleIAB with the key. The billing-supported
 * handler then requests inventory for those ids. buyItem and consumeItem forward a request only
 * after inventory has arrived and while no reply is pending. The reply handlers clear the pending
 * flag and raise OnBuyEvent or OnConsumeEvent for known items. GetProductPrice reads prices from
 * the sku list that the inventory reply stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoogleMenuShop : MenuShop
{
    /// <summary>
    /// Bit flags combined in one value: the low bits mark a request that awaits a reply, bits 8 and
    /// 9 mark finished steps, and bits 12 and 13 mark failed steps. After billing support and a
    /// successful query, for example, the value is BillingIsSupported | InventoryQueried, which is
    /// 0x100 + 0x200 = 0x300.
    /// </summary>
    [Flags]
    public enum State
    {
        None = 0,
        WaitingForBillingSupportCheck = 1 << 0,
        WaitingForInventoryQueried = 1 << 1,
        WaitingForPurchaseReply = 1 << 2,
        WaitingForConsumablePurchaseReply = 1 << 3,

        BillingIsSupported = 1 << 8,
        InventoryQueried = 1 << 9,

        BillingSupportFailed = 1 << 12,
        InventoryQueryFailed = 1 << 13,
        
        AllFlags = 0xffff,
    }


    private string _publicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    /// <summary>
    /// Product ids sent to queryInventory, in item order; the array starts empty and init rebuilds
    /// it from items.
    /// </summary>
    private string[] _skuses = new string[0];
    /// <summary>
    /// Purchases from the last successful inventory reply; the field is null until that reply
    /// arrives.
    /// </summary>
    private List<GooglePurchase> _googlePurchases;
    /// <summary>
    /// Sku details from the last inventory reply, searched by GetProductPrice; the list stays empty
    /// until the reply, so prices read before then come back as empty strings.
    /// </summary>
    private List<GoogleSkuInfo> _googleSkuses = new List<GoogleSkuInfo>();

    private State _state = State.None;
    /// <summary>
    /// The setter lets GoogleQuickShop mark a purchase as pending on this shop, so both shops share
    /// one pending flag.
    /// </summary>
    public State ShopState
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }

    public override void init()
    {
        Debug.Log("Init Google Menu Shop");
        // base.init fills items, which SetSKUS reads, so the base call must come first.
        base.init();

        SetSKUS();

        DebugDependedConfiguration();
        // Handlers are bound before GoogleIAB.init, so the billing-support reply has a listener
        // when it arrives.
        BindAllEvents();
        InitGoogleIAB();
    }


    /// <summary>
    /// Copies each item's id into _skuses in item order; with no items the array is empty.
    /// </summary>
    private void SetSKUS()
    {
        _skuses = new string[items.Count];
        for (int i = 0; i < _skuses.Length; ++i)
        {
            _skuses[i] = items[i].getID();
        }
    }

    /// <summary>
    /// Each call adds the handlers again, so a second call would deliver every event twice. Consume
    /// failures are routed to the same handler as purchase failures.
    /// </summary>
    private void BindAllEvents()
    {
        GoogleIABManager.billingSupportedEvent += WhenBillingIsSupported;
        GoogleIABManager.billingNotSupportedEvent += WhenBillingIsNOTSupported;

        GoogleIABManager.queryInventorySucceededEvent += WhenSuccessedToQueryInventory;
        GoogleIABManager.queryInventoryFailedEvent += WhenFAILEDToQueryInventory;

        GoogleIABManager.purchaseSucceededEvent += WhenSuccesedToPurchase;
        GoogleIABManager.purchaseFailedEvent += WhenFAILEDToPurchase;

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += WhenAwaitingForVerification;

        GoogleIABManager.consumePurchaseSucceededEvent += WhenSuccesedToPurchaseConsumable;
        GoogleIABManager.consumePurchaseFailedEvent += WhenFAILEDToPurchase;
    }

    /// <summary>
    /// Refuses to start while a billing-support check is still pending; either billing handler
    /// clears the flag set here.
    /// </summary>
    private void InitGoogleIAB()
    {
        if ((_state & State.WaitingForBillingSupportCheck) == State.WaitingForBillingSupportCheck)
        {
            Debug.LogError("Already waiting for GoogleIAB to init. Did you called method twice?");
            return;
        }
        
        Debug.Log("InitGoogleIAB");
        _state |= State.WaitingForBillingSupportCheck;
        GoogleIAB.init(_publicKey);
    }

    private void DebugDependedConfiguration()
    {
        // GoogleIAB logging is on only when the game's Debug setting is true.
        bool isDebug = GameManager.Instance.Debug;
        GoogleIAB.enableLogging(isDebug);
    }




    /// <summary>
    /// Fails at once through WhenFAILEDToPurchase when inventory hasn't arrived or another reply is
    /// outstanding. That handler raises OnBuyEvent with false for a known item. Otherwise the
    /// purchase is marked pending until a reply handler clears the flag, so only one request is in
    /// flight at a time.
    /// </summary>
    public override void buyItem(string itemId)
    {
        if ((_state & State.InventoryQueried) != State.InventoryQueried)
        {
            string message = String.Format("Google Shop is not prepared for buying. Google Shop state = " + _state.ToString());
            Debug.Log(message);
            WhenFAILEDToPurchase(itemId);
            return;
        }
        if ((_state & State.WaitingForPurchaseReply) == State.WaitingForPurchaseReply)
        {
            string message = String.Format("Some purchase already pending.");
            Debug.Log(message);
            WhenFAILEDToPurchase(itemId);
            return;
        }

        _state |= State.WaitingForPurchaseReply;
        GoogleIAB.purchaseProduct(itemId);
    }

    /// <summary>
    /// Uses the same guards and the same pending flag as buyItem, so a consume and a purchase can't
    /// overlap. The reply reaches WhenSuccesedToPurchaseConsumable or WhenFAILEDToPurchase.
    /// </summary>
    public override void consumeItem(string itemId)
    {
        if ((_state & State.InventoryQueried) != State.InventoryQueried)
        {
            string message = String.Format("Google Shop is not prepared for buying. Google Shop state = " + _state.ToString());
            Debug.Log(message);
            WhenFAILEDToPurchase(itemId);
            return;
        }

        if ((_state & State.WaitingForPurchaseReply) == State.WaitingForPurchaseReply)
        {
            string message = String.Format("Some purchase already pending.");
            Debug.Log(message);
            WhenFAILEDToPurchase(itemId);
            return;
        }

        _state |= State.WaitingForPurchaseReply;
        GoogleIAB.consumeProduct(itemId);
    }


	
	public string GetProductPrice(string itemId)
	{
        // Takes the first sku whose productId matches. A missing id, including any lookup made
        // before inventory arrives, yields an empty string.
        GoogleSkuInfo skuInfo = _googleSkuses.FirstOrDefault((sku) => sku.productId == itemId);
        bool hasOwnedSkuInfo = skuInfo != null && skuInfo.productId == itemId;
        if (!hasOwnedSkuInfo)
        {
            Debug.Log(string.Format("Not found correct skuInfo for item id {0}", itemId));
            return string.Empty;
        }

        Debug.Log(string.Format("Price and currency information for item {0}. Price = {1}, ammound micros = {2}, currency code = {3}", itemId, skuInfo.price, skuInfo.priceAmountMicros, skuInfo.priceCurrencyCode));
        string price = skuInfo.price;

        return price;
	}
	
	
	
    //iab event sinks

    void WhenBillingIsSupported()
    {
        Debug.Log("Billing is supported");
        // Swaps the waiting flag for the supported flag and clears any earlier failure flag.
        _state &= ~State.WaitingForBillingSupportCheck;
        _state |= State.BillingIsSupported;
        _state &= ~State.BillingSupportFailed;


        // Requests inventory for every id in _skuses; the answer reaches one of the two inventory
        // handlers.
        GoogleIAB.queryInventory(_skuses);
    }

    /// <summary>
    /// No inventory query is made on this path, so later buyItem and consumeItem calls fail the
    /// inventory check.
    /// </summary>
    void WhenBillingIsNOTSupported(string errorCode)
    {
        Debug.Log("Billing is NOT supported. Error code = " + errorCode);
        _state &= ~State.WaitingForBillingSupportCheck;
        _state &= ~State.BillingIsSupported;
        _state |= State.BillingSupportFailed;
    }

    /// <summary>
    /// Replaces both stored lists with the ones given and sets InventoryQueried, which allows
    /// buyItem and consumeItem to proceed.
    /// </summary>
    void WhenSuccessedToQueryInventory(List<GooglePurchase> googlePurchaseList, List<GoogleSkuInfo> googleSkuList)
    {
        Debug.Log("Successed to query inventory");
        _state &= ~State.WaitingForInventoryQueried;
        _state |= State.InventoryQueried;
        _state &= ~State.InventoryQueryFailed;

        _googlePurchases = googlePurchaseList;
        _googleSkuses = googleSkuList;
    }

    /// <summary>
    /// Clears InventoryQueried, so purchases are refused afterwards even when an earlier query had
    /// succeeded.
    /// </summary>
    void WhenFAILEDToQueryInventory(string errorCode)
    {
        Debug.Log("FAILED to query inventory. Error code = " + errorCode);
        _state &= ~State.WaitingForInventoryQueried;
        _state &= ~State.InventoryQueried;
        _state |= State.InventoryQueryFailed;
    }

    /// <summary>
    /// Clears the pending flag for any reply, but raises OnBuyEvent only when the product id
    /// matches an item; other ids are only logged.
    /// </summary>
    public void WhenSuccesedToPurchase(GooglePurchase purchase)
    {
        Debug.Log("Succesed to purchase");
        _state &= ~State.WaitingForPurchaseReply;
        
        IBuyable item = Items.FirstOrDefault((i) => i.getID().Equals(purchase.productId));
        if (item != null)
        {
            OnBuyEvent((purchase.productId), true);
        }
    }

    /// <summary>
    /// Public so GoogleQuickShop can report its own refused purchases here; it also serves the
    /// guard paths and both failure events.
    /// </summary>
    public void WhenFAILEDToPurchase(string skuId)
    {
        Debug.Log("FAILED to purchase. SKU ID = " + skuId);
        _state &= ~State.WaitingForPurchaseReply;

        IBuyable item = Items.FirstOrDefault((i) => i.getID().Equals(skuId));
        if (item != null)
        {
            OnBuyEvent(skuId, false);
        }
    }

    /// <summary>
    /// Reports the result through OnConsumeEvent rather than OnBuyEvent, again only for ids found
    /// in Items.
    /// </summary>
    void WhenSuccesedToPurchaseConsumable(GooglePurchase purchase)
    {
        Debug.Log("Succesed to purchase consumable");
        _state &= ~State.WaitingForPurchaseReply;
        IBuyable item = Items.FirstOrDefault((i) => i.getID().Equals(purchase.productId));
        if (item != null)
        {
            OnConsumeEvent(purchase.productId, true);
        }
    }

    void WhenFAILEDToPurchaseConsumable(string skuId)
    {
        Debug.Log("FAILED to purchase consumable. SKU ID = " + skuId);
        IBuyable item = Items.FirstOrDefault((i) => i.getID().Equals(skuId));
        if (item != null)
        {
            OnBuyEvent(skuId, false);
        }
    }

    /// <summary>
    /// Only logs; both arguments are ignored and the state is left unchanged.
    /// </summary>
    void WhenAwaitingForVerification(string arg1, string arg2)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent was triggered. This is only logged to check if it goes along with purchaseSucceededEvent or instead of.");
    }
}
