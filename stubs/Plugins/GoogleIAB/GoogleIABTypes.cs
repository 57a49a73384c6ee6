// Stand-in for the Google Play billing plugin's purchase and product records, written for this project's callers.
public class GooglePurchase
{
    public string productId;
}

public class GoogleSkuInfo
{
    public string productId;
    public string price;
    public long priceAmountMicros;
    public string priceCurrencyCode;
}
