// Stand-in for the Google Play billing plugin's calls (GoogleIAB): purchases stay unpaid unless a test called SetNextPurchasePaid.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleIAB
{
    static readonly List<string> owned = new List<string>();
    static bool initialised, logging, nextPaid;

    public static void SetNextPurchasePaid()
    {
        nextPaid = true;
    }

    // Host/test API: a fresh start of the process (nothing owned, no listeners).
    public static void Reset()
    {
        owned.Clear();
        initialised = nextPaid = false;
        GoogleIABManager.RemoveListeners();
    }

    public static void init(string publicKey)
    {
        initialised = !string.IsNullOrEmpty(publicKey);
        Log("init");
        GoogleIABManager.BillingSupported(initialised, "no public key");
    }

    public static void enableLogging(bool enabled)
    {
        logging = enabled;
    }

    public static void queryInventory(string[] skus)
    {
        Log("queryInventory " + string.Join(",", skus));
        if (!initialised)
        {
            GoogleIABManager.InventoryQueried(null, null, "billing not initialised");
            return;
        }
        var infos = new List<GoogleSkuInfo>();
        var purchases = new List<GooglePurchase>();
        foreach (var sku in skus)
        {
            // Every sku gets the same fixed price, 990000 micros shown as $0.99, where the billing
            // service returns each product's own listed price.
            infos.Add(new GoogleSkuInfo { productId = sku, priceAmountMicros = 990000, priceCurrencyCode = "USD", price = "$0.99" });
            if (owned.Contains(sku)) purchases.Add(new GooglePurchase { productId = sku });
        }
        GoogleIABManager.InventoryQueried(purchases, infos, null);
    }

    public static void purchaseProduct(string sku)
    {
        var paid = initialised && nextPaid && !owned.Contains(sku);
        if (paid)
        {
            nextPaid = false;
            owned.Add(sku);
        }
        Log("purchaseProduct " + sku + (paid ? " paid" : " unpaid"));
        GoogleIABManager.Purchased(sku, paid);
    }

    public static void consumeProduct(string sku)
    {
        var ok = owned.Remove(sku);
        Log("consumeProduct " + sku + (ok ? "" : " not owned"));
        GoogleIABManager.Consumed(sku, ok);
    }

    static void Log(string message)
    {
        if (logging) Debug.Log("GoogleIAB: " + message);
    }
}
