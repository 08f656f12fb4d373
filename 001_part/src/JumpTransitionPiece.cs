/*
 * The first time a Player-tagged collider enters this trigger, it sends startJumpOutSequence with
 * this piece to the driving controller, passing along its mount points and animation.
 */
using UnityEngine;

[System.Serializable]
public class JumpTransitionPiece : MonoBehaviour {
	public Animation mainAnimation;
	
	public Transform playerMountPoint;
	public Transform vanMountPoint;
	public Transform cameraMountPoint;
	
	bool hasAlreadyTriggeredTransition;
	
	
    public void OnTriggerEnter(Collider other) {
		if(other.gameObject.CompareTag("Player") && !hasAlreadyTriggeredTransition) {
			DrivingCharacterController.Instance.SendMessage("startJumpOutSequence", this);
			hasAlreadyTriggeredTransition = true;
		}
	}
	
	
	public void Main() {}
}
