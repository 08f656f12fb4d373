using System;
using UnityEngine;

/// <summary>
/// The coin multiplier gadget. While it lasts it multiplies the coins enemies give (the player's
/// enemy_coins_modifier) by its level's multiplier; when its time runs out, or when the gadget is
/// killed, ResetModifier puts the modifier back and the player's gadget slot is freed.
/// </summary>
[Serializable]
public class CoinDroneManager : MonoBehaviour
{
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	private PlayerController playerEngine;
	private ColorBlinkScript blink_script;

	public GameObject droneObject;

	public float duration = 20f;
	public float duration_level2 = 40f;
	public float duration_level3 = 60f;

	public int multiplier_level1 = 2;
	public int multiplier_level2 = 3;
	public int multiplier_level3 = 4;

	public int current_level = 1;

	private float startTime;
	private int original_modifier;
	private bool modifierApplied;

	public GameObject spawn_effect;
	private bool spawnFlag;

	public AudioClip drone_sound;
	public AudioClip despawn_sound;

	public virtual void Start()
	{
		gameObject.name = "Gadget_Coiner";
		FindPlayer();
		startTime = Time.time;
		spawnFlag = false;
		TSGame.GetInstance().PlaySound(gameObject, drone_sound, false, false, false);
		blink_script = gameObject.GetComponentInChildren(typeof(ColorBlinkScript)) as ColorBlinkScript;
	}

	private void FindPlayer()
	{
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerScript = playerObject.GetComponent(typeof(PlayerDataFunctions)) as PlayerDataFunctions;
		playerEngine = playerObject.GetComponent(typeof(PlayerController)) as PlayerController;
	}

	/// <summary>
	/// Sets the duration and multiplier for the level; levels other than 2 and 3 use level 1's
	/// multiplier and keep the current duration. A second call replaces the first multiplier
	/// instead of stacking on it.
	/// </summary>
	public virtual void SetLevel(int level)
	{
		current_level = level;
		if (current_level == 2) duration = duration_level2;
		if (current_level == 3) duration = duration_level3;

		int multiplier = multiplier_level1;
		if (current_level == 2) multiplier = multiplier_level2;
		if (current_level == 3) multiplier = multiplier_level3;

		if (playerEngine == null)
		{
			FindPlayer();
		}
		ResetModifier();
		original_modifier = playerEngine.enemy_coins_modifier;
		playerEngine.enemy_coins_modifier = original_modifier * multiplier;
		modifierApplied = true;
	}

	/// <summary>
	/// Puts back the modifier the player had before this gadget; does nothing when it was never
	/// changed or is already back.
	/// </summary>
	public virtual void ResetModifier()
	{
		if (!modifierApplied)
		{
			return;
		}
		modifierApplied = false;
		if (playerEngine != null)
		{
			playerEngine.enemy_coins_modifier = original_modifier;
		}
	}

	public virtual void Update()
	{
		// The spawn effect plays on the first Update, where the drone has been placed.
		if (!spawnFlag)
		{
			ObjectRecycler.Fetch(spawn_effect, droneObject.transform.position, Quaternion.identity);
			spawnFlag = true;
		}

		// The blink warns during the last 5 seconds.
		if (blink_script && Time.time - startTime > duration - 5f)
		{
			blink_script.enabled = true;
		}

		if (Time.time - startTime > duration)
		{
			ObjectRecycler.Fetch(spawn_effect, droneObject.transform.position, Quaternion.identity);
			TSGame.GetInstance().PlaySound(gameObject, despawn_sound, true, false, false);
			ResetModifier();
			playerScript.gadget_object = null;
			Destroy(gameObject);
		}
	}

	public virtual void OnDestroy()
	{
		ResetModifier();
	}
}
