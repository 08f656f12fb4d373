using UnityEngine;

// This script will move this item down with the buildings
// The building is responsible for knowing when to reset this item
[System.Serializable]
public class BuildingManager : MonoBehaviour
{
	private GameObject targetPlayer;
	
	// Item List
	public GameObject[]						ItemList;
	
	// Trigger List
	public GameObject						trigger;

	public float							reset_distance;
	
	public bool								clone = false;

	public void 
	Start()
	{
		// Decide the position by checking where the player is
		this.targetPlayer = PlayerDataFunctions.GetPlayerObject();
	}
	
	/// <summary>
	/// This is called externally; items are never spawned when the last level info is a boss level.
	/// </summary>
	public void
	LoadItems()
	{
		// No items on boss levels
		if(GameSceneRoot.instance.getLastLevelInfo().isBoss)
			return;

		if(this.ItemList.Length > 0)
		{
			// Go thorugh the ItemList and spawn items accordingly
			for(int i = 0; i < this.ItemList.Length; i++)
			{
				(this.ItemList[i].GetComponent(typeof(ItemSpawnManager)) as ItemSpawnManager).SpawnItem();
			}
		}
	}
	
	public void 
	Update () 
	{
		// Important: Item must be moved before it can be reset, or else it gets lost later
		// When player is past the building, reset to start position
		if((this.targetPlayer.transform.position.z - this.transform.position.z) > this.reset_distance)
		{
			// Clones go back to the recycler, while originals are parked at the origin and
			// deactivated for reuse.
			if(this.clone)
			{
				// Get rid of the clone
				ObjectRecycler.Release(this.gameObject);
			}
			else
			{
				// Go back to the start so you can be reused
				ResetBuilding();
			}
		}
	}
	
	public void 
	ResetBuilding()
	{
		// Reset ourself to center of zero axis
		this.gameObject.transform.position = Vector3.zero;
		
		// Re-enable the trigger
		(this.trigger.GetComponent(typeof(BuildingSpawnTrigger)) as BuildingSpawnTrigger).triggerFlag = false;
		
		// Disable ourself until we need
		this.gameObject.SetActive(false);
	}
	
	public void
	SetClone(bool flag)
	{
		this.clone = flag;
	}

}
