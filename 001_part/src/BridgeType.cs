/*
 * Serializable enums for achievement progress display, boss fight phases, bridge lane counts,
 * swipe directions, van driving states, enemy kinds and equipment slot kinds. The first member of
 * each has the value zero, so a field of one of these types that is never set holds that first
 * member.
 */
using System;

[Serializable]
public enum AchievementProgressType
{
    Text,
    Coins,
    Check,
}

[Serializable]
public enum BossPhase
{
    Intro,
    Attack_Easy,
    Attack_Med,
    Attack_Hard,
    Exit,
}

[Serializable]
public enum BridgeType
{
    NONE,
    TWO_LANE,
    THREE_LANE,
}

[Serializable]
public enum Direction
{
    NO_DIRECTION,
    UP,
    UP_RIGHT,
    RIGHT,
    RIGHT_DOWN,
    DOWN,
    DOWN_LEFT,
    LEFT,
    LEFT_UP,
    /// <summary>
    /// WAITING_FOR_TOUCH_END sits with the compass values but is a separate state, not a direction.
    /// </summary>
    WAITING_FOR_TOUCH_END,
}

[Serializable]
internal enum DrivingVanStates
{
    NONE,
    DRIVING_STRAIGHT,
    MOVING_LEFT,
    MOVING_RIGHT,
    VAN_HIT,
    TURNING,
    JUMPING,
    FALLING,
}

[Serializable]
public enum EnemyType
{
    None,
    KraangSoldier,
    FootSoldier,
    MutantEnemy,
    KraangEscapePod,
}

[Serializable]
public enum EquipSlotType
{
    None,
    WeaponUpgrades,
    Customizations,
    Gadgets,
    Boosts,
}
