using System;

/// <summary>
/// One weighted entry of a loot group (LootGroups set). The item name tells the reward kind
/// (COIN, MUTAGEN, PIZZA, GADGET_…, EXTRA…); for coin, mutagen and pizza items the amount is the
/// integer constant of the same name.
/// </summary>
[Serializable]
public class LootGroup
{
    public string item;
    public float weight;
}
