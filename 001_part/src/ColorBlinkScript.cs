/*
 * Pulses one renderer material, chosen by index, between min_value and max_value. Each channel
 * moves by deltaTime times rate per frame, and the direction reverses at either bound. Start
 * remembers the starting color so Reset can restore it.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorBlinkScript : MonoBehaviour
{
	public ColorBlinkScript()
	{
		rate = 1f;
		max_value = new Color(0.5f, 0.5f, 0.5f, 1);
		min_value = new Color(0f, 0f, 0f, 1);
	}

	Material[] material;

	/// <summary>
	/// Direction flag: 1 brightens toward max_value and 0 dims toward min_value. It starts at 0, so
	/// the first movement is toward min_value.
	/// </summary>
	float target_color;

	public float rate;

	public int index;

	Color original_color;

	public Color max_value;

	public Color min_value;

	public virtual void Start()
	{
		material = this.gameObject.GetComponent<Renderer>().materials;
		original_color = material[index].color;
	}

	public virtual void Update()
	{
		// The direction flips only when all four channels equal a bound exactly, which the clamps
		// below produce once the last channel reaches it.
		if (material[index].color.r == min_value.r)
			if (material[index].color.g == min_value.g)
				if (material[index].color.b == min_value.b)
					if (material[index].color.a == min_value.a)
						target_color = 1;
		if (material[index].color.r == max_value.r)
			if (material[index].color.g == max_value.g)
				if (material[index].color.b == max_value.b)
					if (material[index].color.a == max_value.a)
						target_color = 0;
		Color color;
		if (target_color == 1)
		{
			color = material[index].color;
			// With the defaults and rate 1 at 60 frames per second, each channel gains about
			// 0.0167 per frame. Red, green and blue reach 0.5 from 0 in about half a second, while
			// alpha, already 1, is clamped straight back to 1.
			color.r = material[index].color.r + Time.deltaTime * rate;
			material[index].color = color;
			color = material[index].color;
			color.b = material[index].color.b + Time.deltaTime * rate;
			material[index].color = color;
			color = material[index].color;
			color.g = material[index].color.g + Time.deltaTime * rate;
			material[index].color = color;
			color = material[index].color;
			color.a = material[index].color.a + Time.deltaTime * rate;
			material[index].color = color;
			// Clamping each overshooting channel onto max_value is what makes the exact match
			// above possible.
			if (! (material[index].color.r <= max_value.r))
			{
				color = material[index].color;
				color.r = max_value.r;
				material[index].color = color;
			}

			if (! (material[index].color.b <= max_value.b))
			{
				color = material[index].color;
				color.b = max_value.b;
				material[index].color = color;
			}

			if (! (material[index].color.g <= max_value.g))
			{
				color = material[index].color;
				color.g = max_value.g;
				material[index].color = color;
			}

			if (! (material[index].color.a <= max_value.a))
			{
				color = material[index].color;
				color.a = max_value.a;
				material[index].color = color;
			}

		}
		else if (target_color == 0)
		{
			color = material[index].color;
			color.r = material[index].color.r - Time.deltaTime * rate;
			material[index].color = color;
			color = material[index].color;
			color.b = material[index].color.b - Time.deltaTime * rate;
			material[index].color = color;
			color = material[index].color;
			color.g = material[index].color.g - Time.deltaTime * rate;
			material[index].color = color;
			color = material[index].color;
			color.a = material[index].color.a - Time.deltaTime * rate;
			material[index].color = color;
			if (! (material[index].color.r >= min_value.r))
			{
				color = material[index].color;
				color.r = min_value.r;
				material[index].color = color;
			}

			if (! (material[index].color.b >= min_value.b))
			{
				color = material[index].color;
				color.b = min_value.b;
				material[index].color = color;
			}

			if (! (material[index].color.g >= min_value.g))
			{
				color = material[index].color;
				color.g = min_value.g;
				material[index].color = color;
			}

			if (! (material[index].color.a >= min_value.a))
			{
				color = material[index].color;
				color.a = min_value.a;
				material[index].color = color;
			}

		}
	}

	/// <summary>
	/// material stays null until Start runs, and then nothing is restored.
	/// </summary>
	public virtual void Reset()
	{
		if (material != null)
			material[index].color = original_color;
	}

}
