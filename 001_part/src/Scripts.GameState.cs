/*
 * Serializable game states numbered from zero; inserting one renumbers all later members.
 */
using System;
using UnityEngine;

[Serializable]
public enum GameState
{
	GAME_SETUP,
	GAME_PLAY,
	GAME_OVER_VAN,
	GAME_OVER_PLAYER,
	GAME_OVER_ENERGY,
	TURNING,
	JUMPING,
	CONTINUE_PROMPT,
	LEAVING_LEVEL,
	LEAVING_LEVEL_JUMPING,
	LEAVING_LEVEL_LERP_TO_ZERO,
}
