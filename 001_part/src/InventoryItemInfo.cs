/*
 * Holds one inventory entry's saved state and prices its next upgrade from the game's enhancement
 * table. A missing itemData or a level at maxLevel makes the price 0.
 */
using System;

[Serializable]
public class InventoryItemInfo
{
    public string itemID;
    public UpgradeStoreItemData itemData;
    public bool equipped;
    public int stackCount;
    public int level;
    public InventoryItemInfo()
    {
                this.stackCount = 1;
    }

    public virtual int GetUpgradePrice()
    {
        int price;
        if (!object.ReferenceEquals(itemData, null) && level < itemData.maxLevel)
        {
            int nextLevelCost = 0;
            // Only next levels 1 through 5 are looked up. Any other next level leaves the cost at
            // 0, even below maxLevel.
            if (level + 1 <= 5 && level + 1 > 0)
            {
                // The key is referenceID with the next level appended, so level 2 reads
                // referenceID followed by 3. Non-numeric costCoins text makes Parse throw.
                nextLevelCost = System.Int32.Parse(GameDataManager.Instance().enhancementData[itemData.referenceID + (level + 1)].costCoins);
            }
            price = nextLevelCost;
        }
        else
        {
            price = 0;
        }
        return price;
    }
}
