/*
 * Shows a GUITexture marker pinned to the right screen edge at the tracked object's screen height.
 * Its alpha fades back and forth between 0 and 1 at rate per second, and the marker destroys
 * itself duration seconds after Start.
 */
using System;
using UnityEngine;

[Serializable]
public class OffscreenAlertScript : MonoBehaviour
{
	public float duration;
	private float startTime;
	private GUITexture texture = null;
	private float blinkTime;
	private float target_alpha = 0;
	
	public float rate;
	
	public GameObject parent_object = null;

	/// <summary>
	/// Defaults are 5 seconds and rate 1; values set in the Inspector replace them.
	/// </summary>
	public OffscreenAlertScript ()
	{
		duration = 5;
		rate = 1.0f;
	}

	public void Start ()
	{
		startTime = Time.time;
		
		texture = (GUITexture)gameObject.GetComponent (typeof(GUITexture));
		
		blinkTime = Time.time;
		
	}
	
	public void Update ()
	{
		if (parent_object) {
			Vector3 new_pos = Camera.main.WorldToViewportPoint (parent_object.transform.position);
			new_pos.x = 1.0f;
			new_pos.z = 0;
			
			gameObject.transform.position = new_pos;
		}
		
		if ((Time.time - startTime > duration))
			Destroy (gameObject);
		else {
		
			// Direction flips only on an exact 0 or 1, which the clamps below guarantee; with rate
			// 1, a full fade takes about one second.
			if (texture.color.a == 0)
				target_alpha = 1;
			if (texture.color.a == 1)
				target_alpha = 0;
			
			if (target_alpha == 1) {
				float target = texture.color.a + Time.deltaTime * rate;
			
				Color temp = texture.color;
				temp.a = target;
				texture.color = temp;
			
				if (texture.color.a > 1) {
					int yo = 1;
				
					Color temp_2 = texture.color;
					temp_2.a = yo;
					texture.color = temp_2;
				}
			
			} else if (target_alpha == 0) {
				float target = texture.color.a - Time.deltaTime * rate;
			
				Color temp = texture.color;
				temp.a = target;
				texture.color = temp;
			
				if (texture.color.a < 0) {
					int yo = 0;
				
					Color temp_2 = texture.color;
					temp_2.a = yo;
					texture.color = temp_2;
				}			
			}
		}
		
	}
	
	/// <summary>
	/// Toggles visibility separately from the alpha pulse.
	/// </summary>
	public void Blink ()
	{
		if (texture.enabled)
			texture.enabled = false;
		else
			texture.enabled = true;
	}
	
	
}
