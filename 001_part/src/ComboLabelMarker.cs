using System;
using UnityEngine;

/// <summary>
/// Marks the combo label of the rooftop target events (TargetEventManager reads its UILabel), so scripts find that object without a name lookup. The last marker woken is the one
/// GetMarker returns; it is forgotten when destroyed.
/// </summary>
[Serializable]
public class ComboLabelMarker : MonoBehaviour
{
	[NonSerialized]
	private static ComboLabelMarker marker;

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
