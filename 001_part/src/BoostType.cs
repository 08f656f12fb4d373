using System;

/// <summary>
/// What an enhancement level changes; UpgradeManager applies its effectValue by this type. The
/// Boosts set names the member in each entry's "boostType".
/// </summary>
[Serializable]
public enum BoostType
{
    CLIMBING,
    BOSS_BATTLE,
    COMBAT_MODE,
    DEPLETION,
    MORE_COINS,
    IMPACT_RECOVERY,
    TRICK_VAN_HITS_DECREASED,
    TRICK_VAN_RANGE_INCREASE,
    TRICK_VAN_RELOAD_DECREASED,
    TRICK_TRIO_RADIUS_INCREASED,
    COMEBACK_CHANCE,
    NAVIGATION
}
