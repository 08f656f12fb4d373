using System;
using UnityEngine;

/// <summary>
/// Spins the pizza wheel for WheelOfPizzaScript. A press of the spin button, or a fast swipe,
/// asks the wheel to spend a spin (DoSpin); when it agrees, one saved spin is taken and the wheel
/// turns a few full turns and slows at a steady rate to stop in the middle of the prize slot the
/// wheel drew (Destination: slot n spans (n-1)*45 to n*45 degrees). The wheel reads IsSpinning to
/// know when it has stopped.
/// </summary>
[Serializable]
public class PizzaWheelUI : MonoBehaviour
{
	public WheelOfPizzaScript wheel;

	/// <summary>
	/// Turn rate at the start of a spin, in degrees per second.
	/// </summary>
	public float startSpinSpeed = 720f;

	/// <summary>
	/// Full turns made before the wheel settles on its slot.
	/// </summary>
	public int extraTurns = 3;

	/// <summary>
	/// A swipe counts as a spin when it moves at least this many pixels per second.
	/// </summary>
	public float minSwipeSpeed = 800f;

	private bool spinning;
	private float spinSpeed;
	private float remainingAngle;
	private float deceleration;

	private bool swiping;
	private float swipeStartX;
	private float swipeStartY;
	private float swipeStartTime;

	public virtual bool IsSpinning()
	{
		return spinning;
	}

	public virtual float GetSpinSpeed()
	{
		return spinSpeed;
	}

	public virtual void SpinClicked()
	{
		StartSpin();
	}

	/// <summary>
	/// Returns false without turning when a spin is already running or the wheel refuses (no
	/// spins left, or a prize is still being shown).
	/// </summary>
	public virtual bool StartSpin()
	{
		if (spinning || wheel == null)
		{
			return false;
		}
		if (!wheel.DoSpin())
		{
			return false;
		}
		// DoSpin lowers only the wheel's own count, which it rereads from the save every frame.
		SaveDataManager.Instance.SetSavedInt("Pizza", wheel.GetSpinsLeft());

		float slotDegrees = 360f / WheelOfPizzaScript.PRIZE_COUNT;
		float current = Mathf.Repeat(wheel.transform.localEulerAngles.z, 360f);
		float target = (wheel.Destination - 0.5f) * slotDegrees;
		remainingAngle = extraTurns * 360f + Mathf.Repeat(target - current, 360f);
		spinSpeed = startSpinSpeed;
		// Constant deceleration that brings the speed to zero exactly as the angle runs out:
		// v^2 = 2ad.
		deceleration = remainingAngle > 0f ? spinSpeed * spinSpeed / (2f * remainingAngle) : spinSpeed;
		spinning = true;
		return true;
	}

	public virtual void Update()
	{
		if (spinning)
		{
			Turn();
		}
		else
		{
			ReadSwipe();
		}
	}

	private void Turn()
	{
		float step = spinSpeed * Time.deltaTime;
		spinSpeed = Mathf.Max(0f, spinSpeed - deceleration * Time.deltaTime);
		if (step >= remainingAngle || spinSpeed <= 0f)
		{
			step = remainingAngle;
		}
		remainingAngle -= step;
		Vector3 angles = wheel.transform.localEulerAngles;
		angles.z = Mathf.Repeat(angles.z + step, 360f);
		wheel.transform.localEulerAngles = angles;
		if (remainingAngle <= 0f)
		{
			remainingAngle = 0f;
			spinSpeed = 0f;
			spinning = false;
		}
	}

	private void ReadSwipe()
	{
		bool down;
		bool up;
		float x;
		float y;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			down = touch.phase == TouchPhase.Began;
			up = touch.phase == TouchPhase.Ended;
			x = touch.position.x;
			y = touch.position.y;
		}
		else
		{
			down = Input.GetMouseButtonDown(0);
			up = Input.GetMouseButtonUp(0);
			x = Input.mousePosition.x;
			y = Input.mousePosition.y;
		}
		if (down)
		{
			swiping = true;
			swipeStartX = x;
			swipeStartY = y;
			swipeStartTime = Time.realtimeSinceStartup;
		}
		else if (up && swiping)
		{
			swiping = false;
			float duration = Mathf.Max(Time.realtimeSinceStartup - swipeStartTime, 0.001f);
			float dx = x - swipeStartX;
			float dy = y - swipeStartY;
			if (Mathf.Sqrt(dx * dx + dy * dy) / duration >= minSwipeSpeed)
			{
				StartSpin();
			}
		}
	}
}
