/*
 * Keeps the flapper pinned at its parent's origin every frame, overriding any movement applied to
 * it.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class StopperScript : MonoBehaviour
{
	public Transform flapper;

	public virtual void Update ()
	{
	    if (flapper)
	        flapper.localPosition = new Vector3(0, 0, 0);  // these are local-space coordinates
	}
}
