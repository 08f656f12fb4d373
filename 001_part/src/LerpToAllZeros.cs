/*
 * While enabled, each frame eases the local position toward zero and the local rotation toward
 * identity. StartZeroing scales the speeds from the values captured in Awake, so repeated calls
 * don't compound.
 */
using UnityEngine;

[System.Serializable]
public class LerpToAllZeros : MonoBehaviour {
	
	[SerializeField] float lerpSpeed = 3;
	[SerializeField] float slerpSpeed = 10;
	
	Transform ourTransform;
	
	float originalLerpSpeed;
	float originalSlerpSpeed;
	
	
	public void Awake() {
		originalLerpSpeed = lerpSpeed;
		originalSlerpSpeed = slerpSpeed;
	}
	
	// Scale the zeroing speeds by the given factor and start zeroing.
	public void StartZeroing(float newScaleFactor) {
		Debug.Log("newScaleFactor = " + newScaleFactor);
		lerpSpeed = originalLerpSpeed * newScaleFactor;
		slerpSpeed = originalSlerpSpeed * newScaleFactor;
		
		this.enabled = true;
	}
	
	
	/* Set this to disabled.	*/
	public void ReturnToNormalCamera() {
		this.enabled = false;
	}
	
	public void Start() {
		ourTransform = this.transform;
	}
	
	public void Update () {
		// The factor is deltaTime times speed. At 60 fps with speed 3, each frame closes about 5%
		// of the remaining gap, so the transform approaches zero without a fixed end time.
		ourTransform.localPosition = Vector3.Lerp(ourTransform.localPosition, Vector3.zero, Time.deltaTime * lerpSpeed);
		ourTransform.localRotation = Quaternion.Slerp(ourTransform.localRotation, Quaternion.identity, Time.deltaTime * slerpSpeed);
	}
	
    public void Main() {}
}
