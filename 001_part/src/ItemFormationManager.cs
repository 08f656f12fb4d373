/*
 * Places one pooled pickup on each mount point of a formation. Start registers the pool and spawns
 * once. Later, OnEnable and any change of position clear the current pickups and spawn a fresh set
 * at the mounts. ItemRefs records what this formation took from the pool, and ClearItemRefs is
 * where this class gives it back. With no VanController present, the formation clears and destroys
 * itself once it falls 20 units behind the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemFormationManager : MonoBehaviour
{
	
	public GameObject targetPlayer = null;
		public Transform vanControllerTransform;
	public GameObject pickupItem = null;
	public GameObject[] ItemMounts = null;
		public List<GameObject> ItemRefs = null;
		public bool wasStarted;
	private void OnEnable()
	{
		if(!wasStarted)
			return;
		ClearItemRefs();
		ourStart();
	}
	private void ClearItemRefs()
	{
		foreach(GameObject itemRefGo in ItemRefs)
		{
			if(null != itemRefGo)
			{
				// Only items still active and still parented here are freed; ones already
				// deactivated or reparented are just dropped from the list.
				if(itemRefGo.activeSelf && itemRefGo.transform.parent == transform)
				{
						TALROLORObjectRecycler.Instance.FreeInstance(pickupItem.name, itemRefGo);
				}
			}
		}
		ItemRefs.Clear();
	}
	//Callback
	private void OnMoved() {
		ClearItemRefs();
		ourStart();		
	}
	//Event
	public void OnAboutToDestroy(){
		ClearItemRefs();
	}
	// Use this for initialization
	public void Start ()
	{
				
				if(!TALROLORObjectRecycler.Instance.IsPoolRegistered(pickupItem.name))
					TALROLORObjectRecycler.Instance.RegisterPool(pickupItem.name,pickupItem,50,true);
				if(!wasStarted)
					ourStart();
				wasStarted = true;
	}
	//------------------------------
	public void ourStart()
	{
		ItemRefs = new List<GameObject>();
		//Need storage for player data
		targetPlayer = PlayerDataFunctions.GetPlayerObject();
		if(targetPlayer == null)
			Debug.Log("targetPlayer is null");
			
		int i;
		if(Analytics.GetInstance() != null && pickupItem != null && pickupItem.name != null && pickupItem.name.Contains("Energy"))
			Analytics.energySpawned+=ItemMounts.Length;
		if(ItemMounts != null && ItemMounts.Length >0)
		{
			for(i=0;i<ItemMounts.Length;i++)
			{
				//Get mount
				GameObject mount =  ItemMounts[i];
				GameObject newItem = TALROLORObjectRecycler.Instance.GetInstance(pickupItem.name);
				newItem.transform.position = mount.transform.position;
				//Set ourself as the parent	
				newItem.transform.parent = transform;
				newItem.SetActive(true);
				//Reference to enable clean up
				ItemRefs.Add(newItem);
			}
		}
	}
	
	//Movement Callback
	private Vector3 lastPos = Vector3.zero;
	// Update is called once per frame
	public void Update ()
	{
		// While a VanController exists, both move tracking and distance cleanup are skipped.
		if(VanController.Instance != null)
			return;
		// lastPos starts at zero, so a formation placed anywhere else respawns its pickups on its
		// first Update.
		if(lastPos != transform.position)
		{
				OnMoved();
				lastPos = transform.position;
		}
		
		
	    //Clean up check		
		if(targetPlayer != null)
		{
			if(targetPlayer.transform.position.z-transform.position.z > 20){
				
				//"Destroy" Items
				ClearItemRefs();
				
				//Destroy parent object
				Destroy(gameObject);
				return;
			}
		}
		else{
			//Get player reference
			targetPlayer = PlayerDataFunctions.GetPlayerObject();
		}
		
	}
	
	public void Main ()
	{
		
	}
}
