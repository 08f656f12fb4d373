/*
 * Holds one targetable entry's transform, remaining health, lane, minimum-range flag, aim
 * transform and kind; targetableType defaults to ENEMY, but the constructor always overwrites it.
 */
using UnityEngine;

[System.Serializable]
public class ShootableObjectInfo  
{
	public Transform ourTransform;
	public float healthRemaining;
	public int lane;
	public bool ignoresMinimumRange;
	public Transform shotTarget;
	public TargetableTypes targetableType = TargetableTypes.ENEMY;
	
	public ShootableObjectInfo(Transform newTransform, float newHealthRemaining, 
		int newLane, bool ignoresMinimumRange, Transform shotTarget, TargetableTypes targetableType){
		ourTransform = newTransform;
		healthRemaining = newHealthRemaining;
		lane = newLane;
		this.ignoresMinimumRange = ignoresMinimumRange;
		this.shotTarget = shotTarget;
		this.targetableType = targetableType;
	}
}
