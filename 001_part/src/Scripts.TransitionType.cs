/*
 * Serializable transition kinds covering entry and exit directions, scaling, shrinking and fading.
 */
using System;
using UnityEngine;

[Serializable]
public enum TransitionType
{
	Scale,
	Scale_Down,
	Left,
	Right,
	Up,
	Down,
	Shrink,
	Left_Exit,
	Right_Exit,
	Up_Exit,
	Down_Exit,
	Fade_In,
	Fade_Out,
}
