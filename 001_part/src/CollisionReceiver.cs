/*
 * Forwards trigger hits from colliders with the configured tag as an upward message, active only
 * between MoveToVanRiding enabling it and stopDriving disabling it.
 */
using UnityEngine;

[System.Serializable]
public class CollisionReceiver : MonoBehaviour {
	[SerializeField] private string tagToCheckFor = "Obstacle";
	[SerializeField] private string messageToSendOnHitObs = "CollisionHappened";
	
	public virtual void OnTriggerEnter (Collider other) {
		if(!enabled)
			return;
		if(other.CompareTag(tagToCheckFor))
			SendMessageUpwards(messageToSendOnHitObs, other);
	}
	
	public virtual void MoveToVanRiding(VanController vanController) {
		enabled = true;
	}
	
	public virtual void stopDriving() {
		enabled = false;
	}
	
}
