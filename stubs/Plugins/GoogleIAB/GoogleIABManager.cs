// Stand-in for the Google Play billing plugin's event hub (GoogleIABManager): results arrive at the next frame.
using System;
using System.Collections.Generic;

public static class GoogleIABManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string> purchaseFailedEvent;
    /// <summary>
    /// This stub never raises this event, while the billing plugin raises it with a completed
    /// purchase's data and signature.
    /// </summary>
    public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RemoveListeners()
    {
        billingSupportedEvent = null;
        billingNotSupportedEvent = null;
        queryInventorySucceededEvent = null;
        queryInventoryFailedEvent = null;
        purchaseSucceededEvent = null;
        purchaseFailedEvent = null;
        purchaseCompleteAwaitingVerificationEvent = null;
        consumePurchaseSucceededEvent = null;
        consumePurchaseFailedEvent = null;
    }

    internal static void BillingSupported(bool supported, string error)
    {
        PluginCallbacks.Post(() =>
        {
            if (supported) billingSupportedEvent?.Invoke();
            else billingNotSupportedEvent?.Invoke(error);
        });
    }

    internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus, string error)
    {
        PluginCallbacks.Post(() =>
        {
            if (error == null) queryInventorySucceededEvent?.Invoke(purchases, skus);
            else queryInventoryFailedEvent?.Invoke(error);
        });
    }

    // The failure carries the sku: the callers look the item up by it.
    internal static void Purchased(string sku, bool paid)
    {
        PluginCallbacks.Post(() =>
        {
            if (paid) purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
            else purchaseFailedEvent?.Invoke(sku);
        });
    }

    internal static void Consumed(string sku, bool ok)
    {
        PluginCallbacks.Post(() =>
        {
            if (ok) consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku });
            else consumePurchaseFailedEvent?.Invoke(sku);
        });
    }
}
