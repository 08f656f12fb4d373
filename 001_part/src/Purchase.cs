/*
 * Wraps one in-app product from either Amazon or Google store data, together with its reward
 * amount and item type. Each constructor keeps a numeric price by turning commas into dots and
 * stripping everything but digits and dots, so "$0,99" becomes "0.99".
 */
using UnityEngine;
using System.Text.RegularExpressions;

[System.Serializable]
public class Purchase {
	
	com.amazon.device.iap.cpt.ProductData amazonProduct;
	GoogleSkuInfo googleProduct;
	string amazonUnformattedPrice;
	string googleUnformattedPrice;
	
	public int amountToReward = 0;
	public SOLRALIOUpgradeStoreItemType purchaseType = SOLRALIOUpgradeStoreItemType.CharacterSkin;
	
	public Purchase(com.amazon.device.iap.cpt.ProductData product, int amount, SOLRALIOUpgradeStoreItemType purchaseType)
	{
		amazonProduct = product;
		amazonUnformattedPrice = product.Price.Replace(",", ".");
		amazonUnformattedPrice = Regex.Replace(amazonUnformattedPrice, "[^0-9.]", string.Empty);
		amountToReward = amount;
		this.purchaseType = purchaseType;
	}
	
	public Purchase(GoogleSkuInfo product, int amount, SOLRALIOUpgradeStoreItemType purchaseType)
	{
		googleProduct = product;
		googleUnformattedPrice = product.price.Replace(",", ".");
		googleUnformattedPrice = Regex.Replace(googleUnformattedPrice, "[^0-9.]", string.Empty);
		amountToReward = amount;
		this.purchaseType = purchaseType;
	}
	
	public virtual string ProductID
	{
	  get
		{
			// Only the product field set by the constructor that was called is filled, so the
			// device flag must agree with that constructor.
			if(RezPicker.Instance.UsingAmazonDevice)
				return amazonProduct.Sku;

			return googleProduct.productId;
		}
	}

	/// <summary>
	/// Returns the store's price text unchanged, unlike Price, which returns the stripped number
	/// string.
	/// </summary>
	public virtual string FormattedPrice
	{
	  get
		{
			if(RezPicker.Instance.UsingAmazonDevice)
				return amazonProduct.Price;
			
			return googleProduct.price;
		}
	}	
	
	public virtual string Price
	{
	  get
		{
			if(RezPicker.Instance.UsingAmazonDevice)
				return amazonUnformattedPrice;
			
			return googleUnformattedPrice;

		}
	}
}
