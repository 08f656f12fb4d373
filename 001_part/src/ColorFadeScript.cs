/*
 * Fades this object's material to transparent once start_fade is set and fade_delay seconds have
 * passed, optionally destroying the object at zero alpha.
 */
using System;
using UnityEngine;

[Serializable]
public class ColorFadeScript : MonoBehaviour
{
	public ColorFadeScript()
	{
		rate = 1f;
		fade_delay = 0.25f;
	}

	Material material;

	//my public vars
	public float rate;

	public bool start_fade;

	public bool destroy_on_fade;

	public float fade_delay;

	private float startTimer;

	public virtual void Start()
	{
		this.material = this.gameObject.GetComponent<Renderer>().material;
		int fullAlpha = 1;
		Color color = material.color;
		color.a = fullAlpha;
		material.color = color;
	}

	public virtual void Update()
	{
		if (start_fade)
		{
			// With fade_delay 0, no start time is stored and fading begins at once.
			if (fade_delay != 0 && startTimer == 0)
				startTimer = Time.time;
			if ((Time.time - startTimer) > fade_delay)
			{
				// With rate 1, alpha falls from 1 to 0 in about one second.
				float fadedAlpha = material.color.a - (Time.deltaTime * rate);
				Color color = material.color;
				color.a = fadedAlpha;
				material.color = color;
				if (! (material.color.a >= 0))
				{
					int noAlpha = 0;
					Color clampedColor = material.color;
					clampedColor.a = noAlpha;
					material.color = clampedColor;
					if (destroy_on_fade)
						UnityEngine.Object.Destroy(this.gameObject);
				}

			}

		}

	}

}
