using System;
using UnityEngine;

/// <summary>
/// Lets the player turn a character model on the select screen by dragging across it
/// horizontally. CharacterSelectButton disables it once the character is picked, so the model
/// stays still for its selected animation.
/// </summary>
[Serializable]
public class TouchRotator : MonoBehaviour
{
	/// <summary>
	/// Degrees turned per pixel dragged; dragging right turns the model to its left.
	/// </summary>
	public float degreesPerPixel = -0.5f;

	private bool dragging;
	private float lastX;

	public virtual void Update()
	{
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				dragging = true;
				lastX = touch.position.x;
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				dragging = false;
			}
			else if (dragging)
			{
				Turn(touch.position.x);
			}
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			dragging = true;
			lastX = Input.mousePosition.x;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			dragging = false;
		}
		else if (dragging)
		{
			Turn(Input.mousePosition.x);
		}
	}

	private void Turn(float x)
	{
		float delta = x - lastX;
		lastX = x;
		Vector3 angles = transform.localEulerAngles;
		angles.y = Mathf.Repeat(angles.y + delta * degreesPerPixel, 360f);
		transform.localEulerAngles = angles;
	}

	/// <summary>
	/// Stops turning, including a drag in progress.
	/// </summary>
	public virtual void Disable()
	{
		dragging = false;
		enabled = false;
	}
}
