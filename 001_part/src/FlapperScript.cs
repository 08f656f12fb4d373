using System;
using UnityEngine;

/// <summary>
/// The flapper at the top of the pizza wheel. It counts the wheel pegs it is touching; when the
/// wheel stops on no peg, WheelOfPizzaScript reads the prize from the wheel angle.
/// </summary>
[Serializable]
public class FlapperScript : MonoBehaviour
{
	private int collisionCount;

	public virtual int GetCollisionCount()
	{
		return collisionCount;
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent(typeof(WheelPegScript)) != null)
		{
			collisionCount++;
		}
	}

	public virtual void OnTriggerExit(Collider other)
	{
		if (other.GetComponent(typeof(WheelPegScript)) != null && collisionCount > 0)
		{
			collisionCount--;
		}
	}
}
