using System;

/// <summary>
/// What the promotion service's placements need to know about the last run: which boss the player
/// lost to. ContinueUI clears both when the player continues.
/// </summary>
public static class SOLRALIOPlayHaven
{
	public static bool playerLostToBaxter = false;
	public static bool playerLostToKrang = false;
}
