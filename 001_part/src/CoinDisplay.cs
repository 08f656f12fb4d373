/*
 * Writes the account's coin total into the label at start and again on every currency update.
 */
using UnityEngine;
using System;

[Serializable]
public class CoinDisplay : CurrencyDisplay
{
  public override void Start () {
    			label.text = AccountManager.Instance().Coins.ToString();
		}
  
  public override void OnCurrencyUpdate () {
    			label.text = AccountManager.Instance().Coins.ToString();
		}
}
