/*
 * Scales this object with its distance from the player each frame, and converts a point seen by
 * one camera into a world point in front of another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FixedDistanceTarget : MonoBehaviour
{
	public FixedDistanceTarget()
	{
		zPosition = 1;
		minScale = new Vector3(0.5f, 0.5f, 0.5f);
		maxScale = new Vector3(30, 30, 30);
	}

	public Camera mainCam;

	public GameObject enemyTarget;

	public float zPosition;

	public Camera uiCam;

	public Vector3 minScale;

	public Vector3 maxScale;

	public virtual void Start()
	{
	}

	public virtual void OnEnable()
	{
	}

	public virtual IEnumerator DoTheScale()
	{
		Debug.Log("Started the scale");
		while (this.gameObject != null)
		{
			// At distance 10 with the default minScale, each axis becomes 0.5 × 10 × 0.3 = 1.5.
			// Only the z component is checked against the limits.
			this.transform.localScale = minScale * (Vector3.Distance(this.transform.position, PlayerDataFunctions.GetPlayerObject().transform.position) * 0.3f);
			if (! (this.transform.localScale.z <= maxScale.z))
				this.transform.localScale = maxScale;
			if (! (this.transform.localScale.z >= minScale.z))
				this.transform.localScale = minScale;
			yield return new WaitForEndOfFrame();
		}

	}

	public virtual Vector3 WorldPointFromOtherCamera(Camera myCamera, float distanceFromNearClipPlane, Camera other, Vector3 subject)
	{
		//returns the point on the screen as a world point
		Vector3 screenPoint = other.WorldToScreenPoint(subject);
		// Keeps the other camera's screen x and y but sets the depth to distanceFromNearClipPlane
		// beyond myCamera's near plane.
		screenPoint.z = myCamera.nearClipPlane + distanceFromNearClipPlane;
		return myCamera.ScreenToWorldPoint(screenPoint);
	}
}
