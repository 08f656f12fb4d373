using System;
using UnityEngine;

/// <summary>
/// The smoke bomb gadget. SetLevel records the level and starts the smoke bomb transition on the
/// player; when the smoke clip ends, PlayerController reads current_level to decide how far the
/// bomb carries the player.
/// </summary>
[Serializable]
public class SBDroneManager : MonoBehaviour
{
	private GameObject playerObject;
	private PlayerController playerEngine;

	public GameObject droneObject;
	public int current_level = 1;

	public GameObject spawn_effect;
	private bool spawnFlag;

	public virtual void Start()
	{
		gameObject.name = "Gadget_SB";
		spawnFlag = false;
	}

	/// <summary>
	/// Transition types above 1 are smoke bombs; 1 would be a head start.
	/// </summary>
	public virtual void SetLevel(int level)
	{
		current_level = level;
		playerObject = PlayerDataFunctions.GetPlayerObject();
		playerEngine = playerObject.GetComponent(typeof(PlayerController)) as PlayerController;
		playerEngine.Start_HS_Transition(2);
	}

	public virtual void Update()
	{
		// The spawn effect plays once, on the first Update.
		if (!spawnFlag && spawn_effect != null && droneObject != null)
		{
			ObjectRecycler.Fetch(spawn_effect, droneObject.transform.position, Quaternion.identity);
			spawnFlag = true;
		}
	}
}
