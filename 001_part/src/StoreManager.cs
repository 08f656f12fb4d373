using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchases of coin and ooze packs. The catalogue is the treasury items of the store data,
/// keyed by store item id, each priced by the billing service. Callers set the three callbacks
/// before PurchaseProduct; exactly one of them runs for each purchase. A paid purchase credits its
/// coins or ooze to the account before purchaseSuccessful runs; an unpaid one credits nothing.
/// </summary>
[Serializable]
public class StoreManager
{
	[NonSerialized]
	private static StoreManager instance;

	public static StoreManager Instance()
	{
		if (instance == null)
			instance = new StoreManager();
		return instance;
	}

	/// <summary>The products the billing service lists, keyed by store item id.</summary>
	public Dictionary<string, Purchase> availableProducts = new Dictionary<string, Purchase>();

	public Action<Purchase> purchaseSuccessful;
	public Action<string> purchaseFailure;
	public Action purchaseCancelled;

	private bool listenersAdded = false;
	// Init runs before the game data has loaded, so the catalogue is asked for the first time it
	// is needed once the store data is there.
	private bool catalogueRequested = false;
	private bool purchaseInProgress = false;
	private string pendingProductId = null;

	public virtual bool CanMakePurchases
	{
		get
		{
			RequestCatalogue();
			return availableProducts.Count > 0;
		}
	}

	public virtual bool PurchaseInProgress
	{
		get { return purchaseInProgress; }
	}

	public virtual void Init()
	{
		if (!listenersAdded)
		{
			GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
			GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
			GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
			listenersAdded = true;
		}
		availableProducts.Clear();
		catalogueRequested = false;
		purchaseInProgress = false;
		pendingProductId = null;
		RequestCatalogue();
	}

	/// <summary>
	/// Lists the treasury items of the store data with the billing service, once the data has
	/// loaded. Their store item ids are the product ids.
	/// </summary>
	private void RequestCatalogue()
	{
		if (catalogueRequested || !listenersAdded || !GameDataManager.Instance().IsLoaded())
			return;
		catalogueRequested = true;

		List<string> skus = new List<string>();
		foreach (UpgradeStoreItemData item in GameDataManager.Instance().storeData.Values)
		{
			if (item.itemType == SOLRALIOUpgradeStoreItemType.CoinTreasury || item.itemType == SOLRALIOUpgradeStoreItemType.OozeTreasury)
				skus.Add(item.id);
		}
		Debug.Log("IAP: asking for " + skus.Count + " products");
		GoogleIAB.queryInventory(skus.ToArray());
	}

	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		availableProducts.Clear();
		foreach (GoogleSkuInfo sku in skus)
		{
			UpgradeStoreItemData item;
			if (!GameDataManager.Instance().storeData.TryGetValue(sku.productId, out item))
				continue;
			availableProducts[item.id] = new Purchase(sku, item.amount, item.itemType);
		}
		Debug.Log("IAP: " + availableProducts.Count + " products available");
	}

	public virtual void PurchaseProduct(string productId)
	{
		RequestCatalogue();
		if (purchaseInProgress)
		{
			Debug.LogWarning("IAP: a purchase is already in progress, ignoring " + productId);
			return;
		}
		if (!availableProducts.ContainsKey(productId))
		{
			Action<string> failure = purchaseFailure;
			if (failure != null)
				failure("IAP: product not available: " + productId);
			return;
		}
		purchaseInProgress = true;
		pendingProductId = productId;
		Debug.Log("IAP: purchasing " + productId);
		GoogleIAB.purchaseProduct(availableProducts[productId].ProductID);
	}

	/// <summary>
	/// The formatted price text of a product, or an empty string when it is not listed.
	/// </summary>
	public virtual string GetProductPrice(string productId)
	{
		RequestCatalogue();
		Purchase product;
		if (availableProducts.TryGetValue(productId, out product))
			return product.FormattedPrice;
		return string.Empty;
	}

	/// <summary>
	/// A purchase the promotion service offered; it is bought like one from the treasury.
	/// </summary>
	public virtual void makeLORNETIAPlayHavenPurchasePurchase(string productIdentifier)
	{
		PurchaseProduct(productIdentifier);
	}

	private Purchase FindProduct(string sku)
	{
		foreach (Purchase product in availableProducts.Values)
		{
			if (product.ProductID == sku)
				return product;
		}
		return null;
	}

	private void OnPurchaseSucceeded(GooglePurchase paid)
	{
		purchaseInProgress = false;
		pendingProductId = null;
		Purchase product = FindProduct(paid.productId);
		if (product == null)
		{
			Action<string> failure = purchaseFailure;
			if (failure != null)
				failure("IAP: paid for an unknown product: " + paid.productId);
			return;
		}

		Debug.Log("IAP: purchase of " + paid.productId + " succeeded, order " + paid.orderId);
		// The reward is credited before the caller hears of the purchase, so its handler already
		// sees the new balance.
		if (product.purchaseType == SOLRALIOUpgradeStoreItemType.OozeTreasury)
			AccountManager.Instance().Ooze = AccountManager.Instance().Ooze + product.amountToReward;
		else
			AccountManager.Instance().Coins = AccountManager.Instance().Coins + product.amountToReward;

		Action<Purchase> success = purchaseSuccessful;
		if (success != null)
			success(product);
	}

	private void OnPurchaseFailed(string error, int response)
	{
		purchaseInProgress = false;
		Debug.Log("IAP: purchase of " + pendingProductId + " not paid: " + error);
		pendingProductId = null;
		if (response == GoogleIAB.BILLING_RESPONSE_RESULT_USER_CANCELED)
		{
			Action cancelled = purchaseCancelled;
			if (cancelled != null)
				cancelled();
		}
		else
		{
			Action<string> failure = purchaseFailure;
			if (failure != null)
				failure(error);
		}
	}
}
