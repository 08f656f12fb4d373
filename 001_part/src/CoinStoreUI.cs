using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coin pack store: each CoinStoreListItem sends its buy click here, and this buys the item's
/// product through StoreManager. Every buy button is off while a purchase is pending and comes
/// back when it answers; StoreManager credits the coins before the success callback runs.
/// </summary>
[Serializable]
public class CoinStoreUI : MonoBehaviour
{
	public List<CoinStoreListItem> listItems = new List<CoinStoreListItem>();

	public virtual void Start()
	{
		foreach (CoinStoreListItem item in listItems)
		{
			if (item != null)
			{
				item.SetCoinStoreUI(this);
			}
		}
	}

	/// <summary>
	/// A click while another purchase is pending, or on a device that cannot pay, buys nothing.
	/// The callbacks are set on the shared StoreManager before PurchaseProduct, since it may
	/// answer at once.
	/// </summary>
	public virtual void BuyButtonClicked(CoinStoreListItem item)
	{
		if (item == null)
		{
			return;
		}
		StoreManager storeManager = StoreManager.Instance();
		if (!storeManager.CanMakePurchases || storeManager.PurchaseInProgress)
		{
			return;
		}
		EnableBuyButtons(false);
		storeManager.purchaseSuccessful = OnPurchaseSuccess;
		storeManager.purchaseFailure = OnPurchaseFail;
		storeManager.purchaseCancelled = OnPurchaseCancelled;
		storeManager.PurchaseProduct(item.GetProductID());
	}

	public virtual void OnPurchaseSuccess(Purchase purchase)
	{
		ClearCallbacks();
		EnableBuyButtons(true);
		CharacterSelectUI characterSelectUI = UnityEngine.Object.FindObjectOfType(typeof(CharacterSelectUI)) as CharacterSelectUI;
		if (characterSelectUI != null)
		{
			characterSelectUI.UpdateCoinCount();
		}
	}

	public virtual void OnPurchaseFail(string error)
	{
		ClearCallbacks();
		EnableBuyButtons(true);
		Debug.LogError(error);
	}

	public virtual void OnPurchaseCancelled()
	{
		ClearCallbacks();
		EnableBuyButtons(true);
	}

	private void ClearCallbacks()
	{
		StoreManager.Instance().purchaseSuccessful = null;
		StoreManager.Instance().purchaseFailure = null;
		StoreManager.Instance().purchaseCancelled = null;
	}

	public virtual void EnableBuyButtons(bool enable)
	{
		foreach (CoinStoreListItem item in listItems)
		{
			if (item != null)
			{
				item.EnableBuyButton(enable);
			}
		}
	}
}
