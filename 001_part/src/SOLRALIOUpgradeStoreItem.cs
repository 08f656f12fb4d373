using UnityEngine;

[System.Serializable]
public enum SOLRALIOUpgradeStoreCharacterMask
{
    /// <summary>
    /// All is the eight character bits combined: 1+2+4+8+16+32+64+128 = 255, so adding a character means
    /// updating it.
    /// </summary>
    All = 255,
    None = 0, 
    Don = 1,
    Leo = 2,
    Mike = 4,
    Raph = 8, 
    DogPound = 16, 
    April = 32,
    ShellRaiser = 64,
    Casey = 128
}

[System.Serializable]
public enum SOLRALIOUpgradeStoreItemType
{
    Gadget,
    Weapon,
    Enhancement,
    Character,
    Obstacle,
    Ability,
    CharacterSkin,
    WeaponSkin,
    CoinTreasury,
    OozeTreasury
}
