using System;

/// <summary>
/// One entry of the Leveling set, keyed "level_01", "level_02", …: the experience a character
/// needs to reach characterLevel.
/// </summary>
[Serializable]
public class LevelData
{
    public int xpRequired;
    public int characterLevel;
}
