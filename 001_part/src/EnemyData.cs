using System;
using System.Collections.Generic;

/// <summary>
/// One enemy kind from the Enemies set, keyed by the enemy's sheet id. Its values are given per
/// difficulty level; a level without its own entry uses the nearest entry below it (or the lowest
/// entry when it lies below all of them).
/// </summary>
[Serializable]
public class EnemyData
{
    /// <summary>The values for one difficulty level.</summary>
    [Serializable]
    public class LevelValues
    {
        public float health;
        public float damage;
        public string lootGroupID;
        public int numberOfAttacks;
        public float timeBetweenAttacks;
        public float attackFlyTime;
        public float targetRange;
        public float losingGripTime;
    }

    public SortedDictionary<int, LevelValues> levels = new SortedDictionary<int, LevelValues>();

    public virtual LevelValues ValuesForLevel(int level)
    {
        LevelValues found = null;
        foreach (KeyValuePair<int, LevelValues> entry in levels)
        {
            if (found == null || entry.Key <= level)
                found = entry.Value;
            if (entry.Key >= level)
                break;
        }
        return found;
    }

    public virtual float getHealthForLevel(int level)
    {
        return ValuesForLevel(level).health;
    }

    public virtual float getDamageForLevel(int level)
    {
        return ValuesForLevel(level).damage;
    }

    public virtual string lootgroupIDForLevel(int level)
    {
        return ValuesForLevel(level).lootGroupID;
    }

    public virtual int numberOfAttacksToLaunchForLevel(int level)
    {
        return ValuesForLevel(level).numberOfAttacks;
    }

    public virtual float timeBetweenAttackForLevel(int level)
    {
        return ValuesForLevel(level).timeBetweenAttacks;
    }

    public virtual float attackFlyTimeForLevel(int level)
    {
        return ValuesForLevel(level).attackFlyTime;
    }

    public virtual float getTargetRangeForLevel(int level)
    {
        return ValuesForLevel(level).targetRange;
    }

    public virtual float losingGripTimeForLevel(int level)
    {
        return ValuesForLevel(level).losingGripTime;
    }
}
