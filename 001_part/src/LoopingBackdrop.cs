/*
 * Drives the transform with one coroutine at a time. It can loop from the start target to the end
 * target every loopTime, fly along world forward at flyOffSpeed, or ease to the start target over
 * lerpToZeroTime and then optionally loop. Each start method activates the object and stops
 * whatever motion is running first.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LoopingBackdrop : MonoBehaviour {
	
	[SerializeField] Transform loopStartTarget;
	[SerializeField] Transform loopEndTarget;
	[SerializeField] float loopTime = 2;
	
	/// <summary>
	/// The negative default moves the backdrop toward negative z.
	/// </summary>
	[SerializeField] float flyOffSpeed = -10.0f;
	[SerializeField] float lerpToZeroTime = 0.5f;
	
	Transform ourTransform;
	
	public void Start() {
		ourTransform = transform;
		this.gameObject.SetActive(false);
	}
	
	public void startLooping() {
		gameObject.SetActive(true);
		// Stops all coroutines first, so only one movement routine ever runs.
		this.stopLooping();
		StartCoroutine(this.handleLooping());
	}
	
	public void stopLooping() {
		StopAllCoroutines();
	}
	
	IEnumerator handleLooping() {
		float currentLoopTime = 0;
		while(true) {
			ourTransform.position = ComplexGuiUtilities.LerpBetween(loopStartTarget.position, loopEndTarget.position, 
			                                                        currentLoopTime, loopTime);
			
			yield return null;
			
			currentLoopTime += Time.deltaTime;
			
			// Wraps the time back into the loop. With loopTime 2, a time of 2.1 becomes 0.1. The
			// while loop handles a frame delta longer than a whole loop.
			while(currentLoopTime > loopTime) {
				currentLoopTime -= loopTime;
			}
		}
	}
	
	public void startBackdropFlyOff() {
		gameObject.SetActive(true);
		this.stopLooping();
		StartCoroutine(this.handleflyOff());
	}
	
	IEnumerator handleflyOff() {
		while(true) {
			ourTransform.position = ourTransform.position + Vector3.forward * flyOffSpeed * Time.deltaTime;
			yield return null;
		}
	}
	
	public void startLerpToStartPoint(bool autoStartLoop) {
		gameObject.SetActive(true);
		this.stopLooping();
		StartCoroutine(this.lerpToStartPoint(autoStartLoop));
	}
	
	IEnumerator lerpToStartPoint(bool autoStartLoop) {
		
		Vector3 initialPosition = ourTransform.position;
		
		float elapsedTime = 0;
		
		while(elapsedTime < lerpToZeroTime) {
			ourTransform.position = ComplexGuiUtilities.LerpBetween(initialPosition, loopStartTarget.position, elapsedTime, 
			                                                        lerpToZeroTime);
		
			yield return null;
			elapsedTime+= Time.deltaTime;
		}
		
		// Snaps to the exact target, because the last frame inside the loop stops short of full
		// progress.
		ourTransform.position = loopStartTarget.position;
		
		if(autoStartLoop) {
			this.startLooping();
		}
	}
	
    public void Main() {}
}
