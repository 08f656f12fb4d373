/*
 * Serializable record that pairs a level name with a boss-level flag.
 */
using System;

[Serializable]
public class LevelInfo
{
    public string levelName;

    public bool isBoss;

    public LevelInfo()
    {
    }
}
