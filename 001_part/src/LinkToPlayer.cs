/*
 * Makes an object follow the player, or a mount on the van when a VanController exists. OnEnable
 * places it once and starts UpdatePosition, a coroutine that repositions it every frame.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Runtime.CompilerServices;

[Serializable]
public class LinkToPlayer : MonoBehaviour
{

	public Vector3 offset = Vector3.zero;
	private GameObject playerObject;
	private PlayerDataFunctions playerScript;
	public float damp_movement;
	private Vector3 currentPosition;
	
	private bool isShield;
	
	public virtual void OnEnable () 
	{
		playerObject = PlayerDataFunctions.GetPlayerObject();
		if(playerObject != null)
		{
			playerScript = (PlayerDataFunctions)playerObject.GetComponent(typeof(PlayerDataFunctions));
			
			// Objects carrying a ShieldManager use the shield mount and are marked isShield; all
			// others use the gadget mount.
			if(VanController.Instance != null)
				if(this.gameObject.GetComponent(typeof(ShieldManager)) != null)
				{
					transform.position = VanController.Instance.shieldMount.position;
					isShield = true;
				}
				else
					transform.position = VanController.Instance.gadgetMount.position;
			else
				transform.position = playerScript.puppet.transform.position + offset;

			currentPosition = transform.position;
		}
		
		StartCoroutine("UpdatePosition");

	}

	public virtual IEnumerator UpdatePosition ()
	{
		while(gameObject != null)
		{

			// A damp_movement of zero snaps the object to the puppet plus offset. Any other value
			// is replaced by playerSpeed + 2 and used as a lerp rate.
			if(damp_movement != 0)
			{	
				damp_movement = playerScript.playerSpeed + 2;
				
				Vector3 targetPosition = playerScript.puppet.transform.position + offset;
				
				if(VanController.Instance != null)
				{	
					if(isShield)
						targetPosition = VanController.Instance.shieldMount.position;
					else
						targetPosition = VanController.Instance.gadgetMount.position;
					// Rotation is copied from the gadget mount even for shields.
					transform.rotation = VanController.Instance.gadgetMount.rotation;
				}
				
				if(isShield && VanController.Instance != null)
					currentPosition = VanController.Instance.shieldMount.position;
				else
				{
					// Adds a circular bob of radius 0.5 in the y–z plane at 4 radians per second.
					targetPosition.y += 0.5f * Mathf.Sin((4 * Time.time));
					targetPosition.z += 0.5f * Mathf.Cos((4 * Time.time));
				
					// With playerSpeed 3 and deltaTime 0.02, the rate is 5 and each axis closes
					// 10% of its gap per frame.
					currentPosition.x = Mathf.Lerp(currentPosition.x, targetPosition.x, damp_movement * Time.deltaTime);
					currentPosition.y = Mathf.Lerp(currentPosition.y, targetPosition.y, damp_movement * Time.deltaTime);
					currentPosition.z = Mathf.Lerp(currentPosition.z, targetPosition.z, damp_movement * Time.deltaTime);
				
				}
				
				transform.position = currentPosition;	
			}
			else
				transform.position = (playerScript.puppet.transform.position + offset);
			
			// A 0.001-second wait resumes the loop on the next frame.
			yield return new WaitForSeconds(0.001f);
		}
	}
	
	public virtual void Update () 
	{

	}
}
