using System;

/// <summary>
/// Global settings shared by the game's scripts.
/// </summary>
public static class Glb
{
	/// <summary>The bundle that holds the sound effects, music and voice clips.</summary>
	public static string soundBundle = "sounds/sounds.assetbundle";
}
