/*
 * Holds one coin pack entry in a store list: its coin count, product ID and price text, each
 * mirrored into its label when that label is assigned. A buy click is passed on to the owning
 * store UI, and SetIcon rescales the icon to keep the texture's aspect ratio.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class CoinStoreListItem : MonoBehaviour
{
  public UILabel coinCountLabel;
  public UILabel priceLabel;
  public UIButton buyButton;
  public UITexture iconTexture;
  private CoinStoreUI coinStoreUI;
  private int coinCount;
  private string productID;
  private string priceText;
  private Vector2 origIconSize;
  
  /// <summary>
  /// Records the icon's scene-set scale during play so that SetIcon can fit each texture to that
  /// box without compounding earlier rescales.
  /// </summary>
  public virtual void Awake () {
    			if(Application.isPlaying && iconTexture != null)
			{
				origIconSize.x = iconTexture.transform.localScale.x;
				origIconSize.y = iconTexture.transform.localScale.y;
			}
		}
  
  public virtual void SetPriceText (string txt) {
    			priceText = txt;
			if(priceLabel != null)
				priceLabel.text = txt;
		}
  
  public virtual string GetPriceText () {
    			return priceText;
		}
  
  /// <summary>
  /// The label shows the count with a prefix, so 500 becomes "X 500".
  /// </summary>
  public virtual void SetCoinCount (int coincount) {
    			coinCount = coincount;
			if(coinCountLabel != null)
				coinCountLabel.text = RuntimeServices.op_Addition("X ", coinCount);
		}
  
  public virtual int GetCoinCount () {
    			return coinCount;
		}
  
  public virtual void SetProductID (string id) {
    			productID = id;
		}
  
  public virtual string GetProductID () {
    			return productID;
		}
  
  public virtual void EnableBuyButton (bool enable) {
    			if(buyButton != null)
				buyButton.isEnabled = enable;
		}
  
  public virtual void SetCoinStoreUI (CoinStoreUI ui) {
    			coinStoreUI = ui;
		}
  
  /// <summary>
  /// Does nothing until SetCoinStoreUI has been called.
  /// </summary>
  public virtual void BuyButtonClicked () {
    			if(coinStoreUI != null)
				coinStoreUI.BuyButtonClicked(this);			
		}
  
  public virtual void SetIcon (Texture tex) {
    			if(iconTexture != null)
			{
				iconTexture.mainTexture = tex;
				if(tex != null)
				{
					float ratio = ((float) tex.width) / ((float) tex.height);
					Vector3 scale;
					// Wide or square textures keep the original width and shrink the height: a
					// 200x100 texture gives ratio 2, so the height becomes origIconSize.x / 2.
					if (ratio >= 1) {
						scale = iconTexture.transform.localScale;
						scale.x = origIconSize.x;
						iconTexture.transform.localScale = scale;
						scale = iconTexture.transform.localScale;
						scale.y = origIconSize.x / ratio;
						iconTexture.transform.localScale = scale;
					}
					else
					{
						// Tall textures keep the original height instead: a 100x200 texture gives
						// ratio 0.5, so the width becomes origIconSize.y * 0.5.
						scale = iconTexture.transform.localScale;
						scale.y = origIconSize.y;
						iconTexture.transform.localScale = scale;
						scale = iconTexture.transform.localScale;
						scale.x = origIconSize.y * ratio;
						iconTexture.transform.localScale = scale;
					}
				}
			}
		}
  
  public virtual void Main () {
  }
}
