using System;
using UnityEngine;

/// <summary>
/// Marks the pizza icon of the HUD (PizzaManager flies pizzas to it and fades it), so scripts find that object without a name lookup. The last marker woken is the one
/// GetMarker returns; it is forgotten when destroyed.
/// </summary>
[Serializable]
public class PizzaIconMarker : MonoBehaviour
{
	[NonSerialized]
	private static PizzaIconMarker marker;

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
