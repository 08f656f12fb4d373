/*
 * When the player enters this trigger, it asks the player object to start the rooftop-to-street
 * transition, passing the assigned wire piece.
 */
using UnityEngine;

[System.Serializable]
public class StartTransitionToNextLevelTrigger : MonoBehaviour
{	
	[SerializeField]
	private WireTransitionPiece wireTransitionPiece;

	public void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player"))
		{
			other.SendMessage("startLevelTransitionFromRooftopsToStreet",wireTransitionPiece);
		}
	}
}
