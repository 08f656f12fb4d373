using System;
using UnityEngine;

/// <summary>
/// Base of the HUD markers: marks an object so scripts find it without a name lookup. The last
/// marker of a kind woken is the one GetMarker returns; it is forgotten when destroyed.
/// </summary>
[Serializable]
public class HudMarker<T> : MonoBehaviour where T : HudMarker<T>
{
	[NonSerialized]
	private static HudMarker<T> marker;

	public virtual void Awake()
	{
		marker = this;
	}

	public virtual void OnDestroy()
	{
		if (marker == this)
		{
			marker = null;
		}
	}

	/// <summary>
	/// The marked object, or null while no marker exists.
	/// </summary>
	public static GameObject GetMarker()
	{
		return marker != null ? marker.gameObject : null;
	}
}
