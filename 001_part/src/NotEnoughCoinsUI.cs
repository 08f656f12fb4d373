using System;
using UnityEngine;

/// <summary>
/// The window BuyPanelUI opens on CharacterSelectUI's window stack when the player cannot afford
/// an item. It opens, closes and answers the back button through UpgradeUIBase.
/// </summary>
[Serializable]
public class NotEnoughCoinsUI : UpgradeUIBase
{
	/// <summary>
	/// Shows the balance the player has, so the shortfall is visible.
	/// </summary>
	public UILabel coinsLabel;

	public override void Open()
	{
		base.Open();
		if (coinsLabel != null && AccountManager.Instance() != null)
		{
			coinsLabel.text = AccountManager.Instance().Coins.ToString();
		}
	}
}
