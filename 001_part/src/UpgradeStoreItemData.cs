using System;

/// <summary>
/// One store item from the StoreData set; GameDataManager.storeData keys it by id.
/// </summary>
[Serializable]
public class UpgradeStoreItemData
{
    public string id;
    public string itemName;
    public string description;
    public SOLRALIOUpgradeStoreItemType itemType;
    /// <summary>The characters that may buy or use the item, as a bit mask.</summary>
    public SOLRALIOUpgradeStoreCharacterMask characters;
    /// <summary>Price as text; callers parse it with int.Parse.</summary>
    public string buyPrice;
    /// <summary>Coins or ooze a treasury pack gives.</summary>
    public int amount;
    /// <summary>Enhancements: the prefix of their EnhancementData keys.</summary>
    public string referenceID;
    public string prerequisiteItemID;
    public string iconResourceName;
    public int maxLevel;
    /// <summary>Largest stack a character may hold; below 0 means no limit.</summary>
    public int maxStack;
    public int startingLevel;
    public int requiredLevel;
    public bool equippable;
    public bool shopVisible;
    /// <summary>Set when the item is bought (DateTime.ToBinary as text); empty in the data.</summary>
    public string purchaseDate;

    /// <summary>An item is stackable when a character may hold more than one of it.</summary>
    public virtual bool IsStackable()
    {
        return maxStack != 1;
    }

    /// <summary>An item is upgradable when it has levels above the first.</summary>
    public virtual bool IsUpgradable()
    {
        return maxLevel > 1;
    }
}
