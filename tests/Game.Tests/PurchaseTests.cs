/*
 * Tests the treasury store's purchase flow through the StoreScene helpers. Each test builds the
 * store with 1000 coins, opens the treasury through its click message and checks one product row.
 * A buy with no approval changes nothing and unlocks the store. An approved buy credits coins.
 * Clearing the catalogue greys the buy buttons.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests : GameTest
{
    /// <summary>
    /// The store is built with the 1000-coin balance before the treasury opens, so the row returned
    /// reflects that state.
    /// </summary>
    static UpgradeStoreListItem OpenTreasuryPack(string id)
    {
        StoreScene.Build(1000);
        StoreScene.Open("OnTreasuryClicked");
        return StoreScene.Row(id);
    }

    static bool BuyButtonOn(UpgradeStoreListItem row)
    {
        // Treats a buy button as on exactly when its Collider is enabled.
        return row.buyButton.GetComponent<Collider>().enabled;
    }

    [Fact]
    public void AnUnpaidPackCreditsNothingAndFreesTheStore()
    {
        UpgradeStoreListItem pack = OpenTreasuryPack("COIN_PURCHASE_2");
        Assert.Equal(StoreManager.Instance().GetProductPrice("COIN_PURCHASE_2"), pack.priceLabel.text);
        StoreScene.Click(pack.buyButton);

        Assert.Equal(1000, PlayerPrefs.GetInt("Coins"));
        Assert.False(StoreManager.Instance().PurchaseInProgress);
        Assert.True(BuyButtonOn(pack));
    }

    [Fact]
    public void AnApprovedPackCreditsItsCoinsAndReenablesTheButtons()
    {
        UpgradeStoreListItem pack = OpenTreasuryPack("COIN_PURCHASE_2");
        GoogleIAB.ApproveNextPurchase();
        StoreScene.Click(pack.buyButton);

        // 1000 starting coins become 6000, so COIN_PURCHASE_2 credits 5000.
        Assert.Equal(6000, PlayerPrefs.GetInt("Coins"));
        Assert.True(BuyButtonOn(StoreScene.Row("OOZE_PURCHASE_1")));
    }

    [Fact]
    public void WithAnEmptyCatalogueTheTreasuryGreysItsBuyButtons()
    {
        StoreScene.Build(1000);
        // Clearing happens before Open, so the treasury is built with no products.
        StoreManager.Instance().availableProducts.Clear();
        StoreScene.Open("OnTreasuryClicked");

        Assert.False(StoreManager.Instance().CanMakePurchases);
        Assert.False(BuyButtonOn(StoreScene.Row("COIN_PURCHASE_2")));
    }
}
