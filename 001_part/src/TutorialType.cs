/*
 * Names the tutorial kinds, from tap counts and holds to swipes and turns.
 */
using UnityEngine;

[System.Serializable]
public enum TutorialType
{
    Tap,
    DoubleTap,
    TripleTap,
    Hold,
	TapWallrun,
    TapDeflect,
    TapAttack,
    EnemyAttach,
    SWIPE,
    Dodge,
    Ramp,
    Turn
}
