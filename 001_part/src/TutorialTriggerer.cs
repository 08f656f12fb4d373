/*
 * Marker component: only colliders carrying it can fire a TutorialTrigger.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialTriggerer : MonoBehaviour
{
	private int dummy;

	public TutorialTriggerer()
	{
		dummy = 1;
	}

	public virtual void Main()
	{
	}
}
