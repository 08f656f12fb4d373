using UnityEngine;

[System.Serializable]
public enum SOLRALIOUpgradeStoreCharacterMask
{
    /// <summary>
    /// All is the six character bits combined: 1+2+4+8+16+32 = 63, so adding a character means
    /// updating it.
    /// </summary>
    All = 63,
    None = 0, 
    Don = 1,
    Leo = 2,
    Mike = 4,
    Raph = 8, 
    DogPound = 16, 
    April = 32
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
    WeaponSkin
}
