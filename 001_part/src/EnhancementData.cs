using System;

/// <summary>
/// One level of an enhancement, from the Boosts set. GameDataManager.enhancementData keys it by
/// referenceID followed by the level, so "leoClimb" at level 2 is "leoClimb2".
/// </summary>
[Serializable]
public class EnhancementData
{
    public string referenceID;
    public int level;
    public string title;
    public string description;
    public BoostType boostType;
    public float effectValue;
    /// <summary>Character level needed to buy this level.</summary>
    public int lvlReq;
    /// <summary>Price in coins, kept as text like the store's buyPrice; callers parse it.</summary>
    public string costCoins;
}
