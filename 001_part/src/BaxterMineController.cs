/*
 * Flies a mine obstacle from where it spawns to a target transform in a short hop, then plays a
 * landing sound and the landing animation. ourStart reports the mine's lane and damage to
 * analytics and starts the flight coroutine. That coroutine reads flyEndLocation before its first
 * yield, so setFlyEndLocation must be called before ourStart.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
	public class BaxterMineController : Obstacle
{
	[SerializeField]
	private Animation animatedCharacter;
	
	[SerializeField]
	private AnimationClip birthAnimation;
	
	[SerializeField]
	private AnimationClip landAnimation;
	
	[SerializeField]
	private AudioClip[] landSounds;
	
	private float mineLaunchTime = 0.5f;
	
	private float flyUpMaxHeight = 5f;
	
	private float animationFracMaxHeightTime = 0.1f;
	
	private Transform flyEndLocation;
	
	public override void ourStart()
	{
		base.ourStart();
		StartCoroutine(handleBirth());
		var a = Analytics.GetInstance();
		// The report is sent only when an analytics instance exists.
		if (a != null) Analytics.NewBossMissedPlayer("Mine_Lane_" + GetLane(), (int) ourData.damage);
	}
	
	public override void setFlyEndLocation(Transform newFlyEndLocation)
	{
		flyEndLocation = newFlyEndLocation;
	}
	
	protected override IEnumerator handleBirth()
	{
		var ourTransform = transform;
		var spawnLocation = ourTransform.position;
		if (birthAnimation != null)
		{
			animatedCharacter.Play(birthAnimation.name);
			// The flight time becomes the clip length, so the mine lands as the birth animation
			// ends.
			mineLaunchTime = birthAnimation.length;
		}
		float elapsedTime = 0;
		// With the defaults, the rise lasts 0.5 × 0.1 = 0.05 s and the fall takes the other 0.45
		// s.
		var flyUpMidTime = mineLaunchTime*animationFracMaxHeightTime;
		while (elapsedTime < mineLaunchTime)
		{
			var currentPosition = ComplexGuiUtilities.LerpBetween(spawnLocation, flyEndLocation.position, elapsedTime, mineLaunchTime);
			if (!(elapsedTime >= flyUpMidTime))
			{
				// While rising, the height offset goes from 0 to flyUpMaxHeight on top of the
				// straight-line path.
				currentPosition.y = (currentPosition.y + ComplexGuiUtilities.LerpBetween(0f, flyUpMaxHeight, elapsedTime, flyUpMidTime));
			}
			else
			{
				currentPosition.y = (currentPosition.y + ComplexGuiUtilities.LerpBetween(flyUpMaxHeight, 0f, (elapsedTime - flyUpMidTime), mineLaunchTime - flyUpMidTime));
			}
			ourTransform.position = currentPosition;
			yield return null;
			// Stops the flight if the mine or its target has been destroyed during the frame.
			if ((this == null) || (flyEndLocation == null))
			{
				yield break;
			}
			elapsedTime += Time.deltaTime;
		}
		// Snaps to the exact target, because the last frame can end short of it.
		ourTransform.position = flyEndLocation.position;
		playRandomSound(landSounds);
		animatedCharacter.Play(landAnimation.name);
	}
}
