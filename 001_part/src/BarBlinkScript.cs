/*
 * Pulses a UISprite's color back and forth between min_color and max_color at a speed set by rate.
 * A linked partner can drive it instead, in which case it copies the partner's color and limits.
 * Flash overrides the pulse with one color for 0.2 seconds and then disables the component. Start
 * must run before any other method, because every method reads or writes the sprite it caches.
 */
using System;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class BarBlinkScript : MonoBehaviour
{
	private UISprite texture;

	/// <summary>
	/// Direction of the pulse: 1 ramps toward max_color and 0 ramps toward min_color. It defaults
	/// to 0, so the first pulse fades toward min_color.
	/// </summary>
	private float target_color;

	public float rate;

	public Color max_color;

	public Color min_color;

	/// <summary>
	/// When set, this component only mirrors the partner's color and limits each frame, so the two
	/// bars blink in step.
	/// </summary>
	public BarBlinkScript bar_blink_partner;

	/// <summary>
	/// Sprite color captured in Start, which Reset restores later.
	/// </summary>
	private Color original_color;

	private bool flash_flag;

	private float flash_timer;

	private Color flash_color;

	public BarBlinkScript()
	{
		rate = 1.0f;
	}

	public virtual void Start()
	{
		texture = (UISprite)gameObject.GetComponent(typeof(UISprite));
		original_color.r = texture.color.r;
		original_color.g = texture.color.g;
		original_color.b = texture.color.b;
		original_color.a = texture.color.a;
	}

	public virtual void Update()
	{
		if ((bool)bar_blink_partner)
		{
			texture.color = bar_blink_partner.GetColor();
			max_color = bar_blink_partner.max_color;
			min_color = bar_blink_partner.min_color;
		}
		else
		{
			if (flash_flag)
			{
				// Reapplies the flash color every frame until 0.2 seconds have passed since Flash
				// recorded flash_timer.
				if (!(Time.time - flash_timer >= 0.2f))
				{
					Color current = texture.color;
					current.r = flash_color.r;
					current.g = flash_color.g;
					current.b = flash_color.b;
					current.a = flash_color.a;
					texture.color = current;
				}
				else
				{
					flash_flag = false;
					// Turning the component off stops Update, so the pulse stays halted after a
					// flash until something enables it again.
					enabled = false;
				}
				return;
			}
			// The direction flips only when all four channels exactly match a limit. The clamps
			// below make that happen once every channel has reached the limit.
			if (texture.color.r == min_color.r && texture.color.g == min_color.g && texture.color.b == min_color.b && texture.color.a == min_color.a)
			{
				target_color = 1;
			}
			if (texture.color.r == max_color.r && texture.color.g == max_color.g && texture.color.b == max_color.b && texture.color.a == max_color.a)
			{
				target_color = 0;
			}
			if (target_color == 1)
			{
				Color current = texture.color;
				// Each channel moves by deltaTime times rate per frame. For example, with rate 1
				// at 0.02 s per frame, alpha climbs from 0.2 to 0.8 in 30 frames.
				current.r = current.r + Time.deltaTime * rate;
				current.b = current.b + Time.deltaTime * rate;
				current.g = current.g + Time.deltaTime * rate;
				current.a = current.a + Time.deltaTime * rate;
				if (!(current.r <= max_color.r))
				{
					current.r = max_color.r;
				}
				if (!(current.g <= max_color.g))
				{
					current.g = max_color.g;
				}
				if (!(current.b <= max_color.b))
				{
					current.b = max_color.b;
				}
				if (!(current.a <= max_color.a))
				{
					current.a = max_color.a;
				}
				texture.color = current;
			}
			else if (target_color == 0)
			{
				Color current = texture.color;
				current.r = current.r - Time.deltaTime * rate;
				current.b = current.b - Time.deltaTime * rate;
				current.g = current.g - Time.deltaTime * rate;
				current.a = current.a - Time.deltaTime * rate;
				if (!(current.r >= min_color.r))
				{
					current.r = min_color.r;
				}
				if (!(current.g >= min_color.g))
				{
					current.g = min_color.g;
				}
				if (!(current.b >= min_color.b))
				{
					current.b = min_color.b;
				}
				if (!(current.a >= min_color.a))
				{
					current.a = min_color.a;
				}
				texture.color = current;
			}
		}
	}

	public virtual void Reset()
	{
		Color current = texture.color;
		current.r = original_color.r;
		current.g = original_color.g;
		current.b = original_color.b;
		current.a = original_color.a;
		texture.color = current;
	}

	public virtual void Flash(Color color)
	{
		flash_color = color;
		Color current = texture.color;
		current.r = flash_color.r;
		current.g = flash_color.g;
		current.b = flash_color.b;
		current.a = flash_color.a;
		texture.color = current;
		// Start time of the 0.2 second flash window that Update checks.
		flash_timer = Time.time;
		flash_flag = true;
	}

	public virtual bool isFlash()
	{
		return flash_flag;
	}

	public virtual Color GetColor()
	{
		return texture.color;
	}

	/// <summary>
	/// Snapping to max_color makes the next Update choose the downward direction, because the color
	/// now matches the limit exactly.
	/// </summary>
	public virtual void DoMax()
	{
		Color current = texture.color;
		current.r = max_color.r;
		current.g = max_color.g;
		current.b = max_color.b;
		current.a = max_color.a;
		texture.color = current;
	}

	public virtual void DoMin()
	{
		Color current = texture.color;
		current.r = min_color.r;
		current.g = min_color.g;
		current.b = min_color.b;
		current.a = min_color.a;
		texture.color = current;
	}

	public virtual void Main()
	{
	}
}
