using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers: weighted random choice, timed interpolation, hierarchy names, animation playing
/// and reparenting.
/// </summary>
public static class ComplexGuiUtilities
{
	/// <summary>reparentObject flags: keep the world position, rotation and scale.</summary>
	public const int KeepWorldPosition = 1;
	public const int KeepWorldRotation = 2;
	public const int KeepWorldScale = 4;
	public const int KeepWorldPose = KeepWorldPosition | KeepWorldRotation | KeepWorldScale;

	/// <summary>
	/// Picks one of items at random, each with probability proportional to the weight at the same
	/// index. Items past the end of weights are never picked; weights of zero or less never win.
	/// Null when nothing can be picked (e.g. an empty list).
	/// </summary>
	public static object GetWeightedSelection(List<float> weights, List<object> items)
	{
		if (weights == null || items == null)
			return null;
		int count = Math.Min(weights.Count, items.Count);
		float total = 0f;
		for (int i = 0; i < count; i++)
		{
			if (weights[i] > 0f)
				total += weights[i];
		}
		if (total <= 0f)
			return null;

		float roll = UnityEngine.Random.value * total;
		object last = null;
		for (int i = 0; i < count; i++)
		{
			if (weights[i] <= 0f)
				continue;
			last = items[i];
			if (roll < weights[i])
				return items[i];
			roll -= weights[i];
		}
		// Only a roll of exactly the total gets here: it belongs to the last item that can win.
		return last;
	}

	/// <summary>
	/// How far along a move of the given duration is after elapsed seconds, from 0 to 1. A move of
	/// no duration is already done.
	/// </summary>
	private static float Fraction(float elapsed, float duration)
	{
		if (duration <= 0f)
			return 1f;
		return Mathf.Clamp(elapsed / duration, 0f, 1f);
	}

	public static float LerpBetween(float from, float to, float elapsed, float duration)
	{
		return Mathf.Lerp(from, to, Fraction(elapsed, duration));
	}

	public static Vector3 LerpBetween(Vector3 from, Vector3 to, float elapsed, float duration)
	{
		return Vector3.Lerp(from, to, Fraction(elapsed, duration));
	}

	/// <summary>
	/// Goes from `from` to `to` by apexTime, then back to `from` by totalTime, e.g. the height of
	/// a hop.
	/// </summary>
	public static Vector3 LerpBackAndForth(Vector3 from, Vector3 to, float elapsed, float apexTime, float totalTime)
	{
		if (elapsed < apexTime)
			return LerpBetween(from, to, elapsed, apexTime);
		return LerpBetween(to, from, elapsed - apexTime, totalTime - apexTime);
	}

	public static Quaternion SlerpBetween(Quaternion from, Quaternion to, float elapsed, float duration)
	{
		return Quaternion.Slerp(from, to, Fraction(elapsed, duration));
	}

	/// <summary>
	/// Turns between two orientations given as Euler angles along the shortest arc, and gives the
	/// result as Euler angles.
	/// </summary>
	public static Vector3 SlerpBetween(Vector3 fromEulerAngles, Vector3 toEulerAngles, float elapsed, float duration)
	{
		return SlerpBetween(Quaternion.Euler(fromEulerAngles), Quaternion.Euler(toEulerAngles), elapsed, duration).eulerAngles;
	}

	/// <summary>
	/// Turns each Euler angle on its own by its shortest way round (350 to 10 goes through 0).
	/// </summary>
	public static Vector3 SlerpEulerAnglesBetween(Vector3 fromEulerAngles, Vector3 toEulerAngles, float elapsed, float duration)
	{
		float t = Fraction(elapsed, duration);
		return new Vector3(Mathf.LerpAngle(fromEulerAngles.x, toEulerAngles.x, t),
		                   Mathf.LerpAngle(fromEulerAngles.y, toEulerAngles.y, t),
		                   Mathf.LerpAngle(fromEulerAngles.z, toEulerAngles.z, t));
	}

	/// <summary>
	/// The object's path from the top of its hierarchy, e.g. "Level/Bombs/Bomb(Clone)".
	/// </summary>
	public static string getFullHierarchyName(Transform transform)
	{
		if (transform == null)
			return "null";
		string fullName = transform.name;
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
			fullName = parent.name + "/" + fullName;
		return fullName;
	}

	/// <summary>
	/// The animation's state for the clip, adding the clip to the animation when it lacks it.
	/// </summary>
	private static AnimationState StateFor(AnimationClip clip, Animation animation)
	{
		if (animation.GetClip(clip.name) == null)
			animation.AddClip(clip, clip.name);
		return animation[clip.name];
	}

	/// <summary>
	/// The seconds the clip takes to play on this animation at its current speed.
	/// </summary>
	public static float getRealAnimationPlayTime(AnimationClip clip, Animation animation)
	{
		float speed = StateFor(clip, animation).speed;
		if (speed == 0f)
			return clip.length;
		return clip.length / Mathf.Abs(speed);
	}

	/// <summary>
	/// Plays the clip from the start at its normal speed.
	/// </summary>
	public static void playAnimation(AnimationClip clip, Animation animation)
	{
		AnimationState state = StateFor(clip, animation);
		state.speed = 1f;
		state.time = 0f;
		animation.Play(clip.name);
	}

	/// <summary>
	/// Plays the clip from the start at the speed that makes it last timeToPlay seconds.
	/// </summary>
	public static void playAnimationWithLengthScaled(AnimationClip clip, Animation animation, float timeToPlay)
	{
		AnimationState state = StateFor(clip, animation);
		state.speed = (timeToPlay > 0f) ? clip.length / timeToPlay : 1f;
		state.time = 0f;
		animation.Play(clip.name);
	}

	/// <summary>
	/// Moves the object under newParent (none: the top of the scene), keeping where it is, how it
	/// is turned and how big it looks.
	/// </summary>
	public static void reparentObject(this Transform child, Transform newParent)
	{
		reparentObject(child, newParent, KeepWorldPose);
	}

	/// <summary>
	/// Moves the object under newParent, keeping the parts of its world pose named by keepFlags
	/// (KeepWorldPosition, KeepWorldRotation, KeepWorldScale); the others keep their local values.
	/// </summary>
	public static void reparentObject(this Transform child, Transform newParent, int keepFlags)
	{
		Vector3 localPosition = child.localPosition;
		Quaternion localRotation = child.localRotation;
		Vector3 localScale = child.localScale;
		Vector3 worldPosition = child.position;
		Quaternion worldRotation = child.rotation;
		Vector3 worldScale = child.lossyScale;

		child.parent = newParent;

		child.localPosition = localPosition;
		child.localRotation = localRotation;
		child.localScale = localScale;
		if ((keepFlags & KeepWorldPosition) != 0)
			child.position = worldPosition;
		if ((keepFlags & KeepWorldRotation) != 0)
			child.rotation = worldRotation;
		if ((keepFlags & KeepWorldScale) != 0)
		{
			Vector3 parentScale = (newParent != null) ? newParent.lossyScale : Vector3.one;
			child.localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
		}
	}

	private static float Divide(float value, float by)
	{
		return by != 0f ? value / by : value;
	}
}
