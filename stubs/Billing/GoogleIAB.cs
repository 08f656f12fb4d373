// Stand-in for the Google Play billing plug-in's GoogleIAB client and GoogleIABManager events (outside code, not rebuilt).
using System;
using System.Collections.Generic;

/// <summary>
/// The billing client. No store is reachable from here, so nothing is ever paid: products can be
/// listed, but every purchase answers unpaid through purchaseFailedEvent (a listed product as
/// cancelled by the user, any other product as unavailable). Only ApproveNextPurchase, which
/// tests call, can make one purchase succeed. Answers are given at once, during the call.
/// </summary>
public static class GoogleIAB
{
    /// <summary>Response code the billing service gives when the user backs out of paying.</summary>
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    /// <summary>Response code the billing service gives for a product it does not sell.</summary>
    public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;

    // Price texts by pack tier: the number a SKU ends with ("..._3" is tier 3), else its place in
    // the list asked for. Tiers past the table keep its last price.
    static readonly string[] priceTable = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99", "$99.99" };

    static readonly List<GoogleSkuInfo> catalogue = new List<GoogleSkuInfo>();
    static bool approveNext;
    static int orderCount;

    /// <summary>
    /// Lists the products with these ids; queryInventorySucceededEvent receives the products
    /// (with their price texts) and the purchases the user still owns, of which there are none.
    /// </summary>
    public static void queryInventory(string[] skus)
    {
        catalogue.Clear();
        for (int i = 0; i < skus.Length; i++)
        {
            GoogleSkuInfo info = new GoogleSkuInfo();
            info.productId = skus[i];
            info.price = priceTable[Math.Min(Tier(skus[i], i + 1), priceTable.Length) - 1];
            catalogue.Add(info);
        }
        GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), new List<GoogleSkuInfo>(catalogue));
    }

    static int Tier(string sku, int place)
    {
        int start = sku.Length;
        while (start > 0 && char.IsDigit(sku[start - 1])) start--;
        int tier;
        if (start < sku.Length && int.TryParse(sku.Substring(start), out tier) && tier > 0)
            return tier;
        return place;
    }

    /// <summary>
    /// Asks to buy a product. The answer is unpaid unless a test approved this purchase.
    /// </summary>
    public static void purchaseProduct(string sku)
    {
        bool listed = catalogue.Exists(p => p.productId == sku);
        if (listed && approveNext)
        {
            approveNext = false;
            orderCount++;
            GooglePurchase purchase = new GooglePurchase();
            purchase.productId = sku;
            purchase.orderId = "TEST-ORDER-" + orderCount;
            GoogleIABManager.RaisePurchaseSucceeded(purchase);
            return;
        }
        if (listed)
            GoogleIABManager.RaisePurchaseFailed("User canceled", BILLING_RESPONSE_RESULT_USER_CANCELED);
        else
            GoogleIABManager.RaisePurchaseFailed("Item unavailable: " + sku, BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE);
    }

    /// <summary>
    /// TEST-ONLY: makes the next purchase of a listed product succeed, as if the user had paid.
    /// The game never calls this.
    /// </summary>
    public static void ApproveNextPurchase()
    {
        approveNext = true;
    }

    /// <summary>
    /// TEST-ONLY: forgets the listed products and any approval, as on a fresh start.
    /// </summary>
    public static void Reset()
    {
        catalogue.Clear();
        approveNext = false;
    }
}

/// <summary>
/// The events through which the billing client answers.
/// </summary>
public static class GoogleIABManager
{
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
    }

    internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
    {
        if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
    }

    internal static void RaisePurchaseFailed(string error, int response)
    {
        if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
    }
}
