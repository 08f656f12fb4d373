using UnityEngine;
using System;
   
[Serializable] 
public class TransitionBGScript : MonoBehaviour {
	//The speed of the effect
	public float speed = 1f;
	/// <summary>
	/// Destination scale for the effects, captured once in Awake.
	/// </summary>
	private Vector3 original_scale;
	/// <summary>
	/// Destination position for the slide effects, captured once in Awake.
	/// </summary>
	private Vector3 original_position;
	 
	public TransitionType transition_type;
	private bool transition_flag = false;
	public bool after_effect_scale = false;
	public float after_effect_speed = 0.1f;
	private bool after_effect_trigger = false;
	/// <summary>
	/// Becomes false when render_object is assigned in the inspector, which switches scaling from y
	/// and z to x and y.
	/// </summary>
	private bool full_screen = true;
	
	//Fade effect needs an object with a renderer to change it's transparency value.
	public GameObject render_object;
	
	/// <summary>
	/// Must run before any StartTransition call, because every effect uses the captured scale and
	/// position as its destination.
	/// </summary>
	public virtual void  Awake (){
		//Saving the object's initial scale and 
		//position to use it as the destination in the effect
		original_scale = gameObject.transform.localScale;
		original_position = gameObject.transform.localPosition;
		//Deciding if the sprite will go fullscreen or just block.
		if (render_object == null)
			render_object = gameObject;
		else
			full_screen = false;
	}
	
	/// <summary>
	/// Each effect steps toward its target every frame and clears transition_flag once it clamps
	/// onto that target.
	/// </summary>
	public virtual void  Update (){
		if (transition_flag == true)	{
			//Only making the effect if the transition_flag is true

			if (transition_type == TransitionType.Scale) {
				//SCALE
				//This effect works differently whether is is a fullscreen transition or a simple object
				SetScaleY(gameObject.transform.localScale.y + speed * original_scale.y * Time.deltaTime);
				// Full screen grows y and z and leaves x alone, while a block sprite grows x and y
				// and leaves z alone.
				if (full_screen)
					SetScaleZ(gameObject.transform.localScale.z + speed * original_scale.z * Time.deltaTime);
				else
					SetScaleX(gameObject.transform.localScale.x + speed * original_scale.x * Time.deltaTime);

				if (gameObject.transform.localScale.y > original_scale.y)
					SetScaleY(original_scale.y);
				if (full_screen)
					{
					if (gameObject.transform.localScale.z > original_scale.z)
						SetScaleZ(original_scale.z);
					// Exact float equality is reliable here because each axis that overshot was
					// just clamped to the original value itself.
					if (gameObject.transform.localScale.y == original_scale.y && gameObject.transform.localScale.z == original_scale.z)
						transition_flag = false;
					}
				else
					{
					if (gameObject.transform.localScale.x > original_scale.x)
						SetScaleX(original_scale.x);
					if (gameObject.transform.localScale.y == original_scale.y && gameObject.transform.localScale.x == original_scale.x)
						transition_flag = false;
					}
			} else if (transition_type == TransitionType.Scale_Down) {
				//SCALE DOWN
				//This effect works differently whether is is a fullscreen transition or a simple object
				SetScaleY(gameObject.transform.localScale.y - speed * original_scale.y * Time.deltaTime);
				if (full_screen)
					SetScaleZ(gameObject.transform.localScale.z - speed * original_scale.z * Time.deltaTime);
				else
					SetScaleX(gameObject.transform.localScale.x - speed * original_scale.x * Time.deltaTime);

				// Scale_Down starts at three times the original and shrinks, so it is clamped from
				// below at the original.
				if (gameObject.transform.localScale.y < original_scale.y)
					SetScaleY(original_scale.y);
				if (full_screen)
				{
					if (gameObject.transform.localScale.z < original_scale.z)
						SetScaleZ(original_scale.z);
					if (gameObject.transform.localScale.y == original_scale.y && gameObject.transform.localScale.z == original_scale.z)
						transition_flag = false;
				}
				else
				{
					if (gameObject.transform.localScale.x < original_scale.x)
						SetScaleX(original_scale.x);
					if (gameObject.transform.localScale.y == original_scale.y && gameObject.transform.localScale.x == original_scale.x)
						transition_flag = false;
				}
			} else if (transition_type == TransitionType.Shrink) {
				//SHRINK
				//This effect works differently whether is is a fullscreen transition or a simple object
				SetScaleY(gameObject.transform.localScale.y - speed * original_scale.y * Time.deltaTime);
				if (full_screen)
					SetScaleZ(gameObject.transform.localScale.z - speed * original_scale.z * Time.deltaTime);
				else
					SetScaleX(gameObject.transform.localScale.x - speed * original_scale.x * Time.deltaTime);
				
				// Shrink has no lower bound but zero, so a negative step is clamped to 0.
				if (gameObject.transform.localScale.y < 0)
					SetScaleY(0);
				if (full_screen)
				{
					if (gameObject.transform.localScale.z < 0)
						SetScaleZ(0);
					// Finishes only when x still equals original_scale.x and y and z both reached
					// exactly 0; x is never touched in full-screen mode, so it must still hold the
					// value StartTransition restored.
					if (gameObject.transform.localScale == new Vector3(original_scale.x, 0, 0))
						transition_flag = false;
				}
				else
				{
					if (gameObject.transform.localScale.x < 0)
						SetScaleX(0);
					// Finishes only when the whole scale equals (0, 0, original_scale.z); z is
					// never touched in block mode, so it must still hold the value StartTransition
					// restored.
					if (gameObject.transform.localScale == new Vector3(0, 0, original_scale.z))
						transition_flag = false;
				}
			} else if (transition_type == TransitionType.Left) {
				// < LEFT
				SetPositionX(gameObject.transform.localPosition.x - speed * Time.deltaTime);
				// The slide starts 4 units to the right, as set in StartTransition, and stops on
				// the original x.
				if (gameObject.transform.localPosition.x < original_position.x)
				{
					SetPositionX(original_position.x);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Right) {
				// RIGHT >
				SetPositionX(gameObject.transform.localPosition.x + speed * Time.deltaTime);
				if (gameObject.transform.localPosition.x > original_position.x)
				{
					SetPositionX(original_position.x);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Up) {
				// UP ^
				SetPositionY(gameObject.transform.localPosition.y + speed * Time.deltaTime);
				if (gameObject.transform.localPosition.y > original_position.y)
				{
					SetPositionY(original_position.y);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Down) {
				// DOWN v
				SetPositionY(gameObject.transform.localPosition.y - speed * Time.deltaTime);
				if (gameObject.transform.localPosition.y < original_position.y)
				{
					SetPositionY(original_position.y);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Left_Exit) {
				// LEFT WITH CONSTANT DISTANCE <
				SetPositionX(gameObject.transform.localPosition.x - speed * Time.deltaTime);
				// Exit slides move a fixed 4 units horizontally or 2 units vertically from the
				// original position, matching the entry offsets in StartTransition.
				if (gameObject.transform.localPosition.x < original_position.x - 4)
				{
					SetPositionX(original_position.x - 4);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Right_Exit) {
				// RIGHT WITH CONSTANT DISTANCE >
				SetPositionX(gameObject.transform.localPosition.x + speed * Time.deltaTime);
				if (gameObject.transform.localPosition.x > original_position.x + 4)
				{
					SetPositionX(original_position.x + 4);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Up_Exit) {
				// UP WITH CONSTANT DISTANCE ^
				SetPositionY(gameObject.transform.localPosition.y + speed * Time.deltaTime);
				if (gameObject.transform.localPosition.y > original_position.y + 2)
				{
					SetPositionY(original_position.y + 2);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Down_Exit) {
				// DOWN WITH CONSTANT DISTANCE v
				SetPositionY(gameObject.transform.localPosition.y - speed * Time.deltaTime);
				if (gameObject.transform.localPosition.y < original_position.y - 2)
				{
					SetPositionY(original_position.y - 2);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Fade_In) {
				// FADE IN
				SetAlpha(render_object.GetComponent<Renderer>().material.color.a + speed * Time.deltaTime);
				// Alpha is clamped to 1 at the top and 0 at the bottom.
				if (render_object.GetComponent<Renderer>().material.color.a > 1)
				{
					SetAlpha(1);
					transition_flag = false;
				}
			} else if (transition_type == TransitionType.Fade_Out) {
				// FADE OUT
				SetAlpha(render_object.GetComponent<Renderer>().material.color.a - speed * Time.deltaTime);
				if (render_object.GetComponent<Renderer>().material.color.a < 0)
				{
					SetAlpha(0);
					transition_flag = false;
				}
			}
			// Runs on the same frame the effect ends, so the after effect starts from the exact
			// destination values.
			if (transition_flag == false && after_effect_scale == true)
				//Trigger after_effect flag (just scale Y and Z of full screen for now).
				after_effect_trigger = true;			
		}
		// Checked outside the transition_flag block so the growth keeps running on later frames
		// after the effect has finished.
		if (after_effect_trigger == true && after_effect_scale == true) {
			// scale up 20% from its original position.
			SetScaleY(gameObject.transform.localScale.y + after_effect_speed * original_scale.y * Time.deltaTime);
			if (full_screen)
				SetScaleZ(gameObject.transform.localScale.z + after_effect_speed * original_scale.z * Time.deltaTime);
			else
				SetScaleX(gameObject.transform.localScale.x + after_effect_speed * original_scale.x * Time.deltaTime);

			// The after effect stops growing at 1.2 times the original scale; e.g. an original y
			// of 5 grows at 0.1 * 5 = 0.5 units per second and stops at 6, so it takes about 2
			// seconds.
			if (gameObject.transform.localScale.y > original_scale.y * 1.2f)
				SetScaleY(original_scale.y * 1.2f);
			if (full_screen)
				{
				if (gameObject.transform.localScale.z > original_scale.z * 1.2f)
					SetScaleZ(original_scale.z * 1.2f);
				// Both grown axes must sit on the 1.2 cap, which the clamps above guarantee
				// exactly, before the after effect switches off.
				if (gameObject.transform.localScale.y == original_scale.y * 1.2f && gameObject.transform.localScale.z == original_scale.z * 1.2f)
					after_effect_trigger = false;
				}
			else
				{
				if (gameObject.transform.localScale.x > original_scale.x * 1.2f)
					SetScaleX(original_scale.x * 1.2f);
				if (gameObject.transform.localScale.y == original_scale.y * 1.2f && gameObject.transform.localScale.x == original_scale.x * 1.2f)
					after_effect_trigger = false;
				}
		}
	}
	
	/// <summary>
	/// Resets the object to its original scale, position and full alpha, then applies the starting
	/// offset for the chosen effect; calling it again restarts the effect from scratch.
	/// </summary>
	public virtual void  StartTransition (){
		//Transition use the original_scale and original_position to know what the destination values are.
		//Here we prepare the object for the effect.
		gameObject.transform.localScale = original_scale;
		gameObject.transform.localPosition = original_position;	
		
		// Alpha is set to 1 first so fade-out and non-fade effects start opaque; Fade_In then
		// overrides it with 0.
		SetAlpha(1);
		
		if (transition_type == TransitionType.Scale) {
			//This effect works differently whether is is a full screen transiton or a simple sprite
			if (!full_screen)
				gameObject.transform.localScale = new Vector3(0.1f, 0.1f, original_scale.z);
			else
				gameObject.transform.localScale = new Vector3(original_scale.x, 0.1f, 0.1f);
		} else if (transition_type == TransitionType.Scale_Down) {
			//This effect works differently whether is is a full screen transiton or a simple sprite
			gameObject.transform.localScale = original_scale * 3;
			// Only the two axes that animate keep the tripled size; the untouched axis goes back
			// to its original value so the finish check can match it.
			if (!full_screen)
				SetScaleZ(original_scale.z);
			else
				SetScaleX(original_scale.x);
		} else
		if (transition_type == TransitionType.Shrink) {
			//Shrink needs no preparation.
		} else if (transition_type == TransitionType.Left) {
			//Located the _Stage_jalvara_controller offset to left 4 to match image in 16:9
			SetPositionX(gameObject.transform.localPosition.x + 4);
		} else if (transition_type == TransitionType.Right) {
			//Located the _Stage_jalvara_controller offset to right 4 to match image in 16:9
			SetPositionX(gameObject.transform.localPosition.x - 4);
		} else if (transition_type == TransitionType.Up) {
			// Up starts 2 units below the original y and rises back to it.
			SetPositionY(gameObject.transform.localPosition.y - 2);
		} else if (transition_type == TransitionType.Down) {
			// Down starts 2 units above the original y and falls back to it.
			SetPositionY(gameObject.transform.localPosition.y + 2);
		} else if (transition_type == TransitionType.Left_Exit) {
			//Left exit dont do anything.
		} else if (transition_type == TransitionType.Right_Exit) {
			//Right exit dont do anything.
		} else if (transition_type == TransitionType.Fade_In) {
			SetAlpha(0);
		} else if (transition_type == TransitionType.Fade_Out) {
			//Fade Out dont do anything.
		}								
		//make transition flag as true, return control to Update function to make the effect.
		transition_flag = true;	
		//Resetting the trigger of after effect.
		after_effect_trigger = false;	
	}
	
	/// <summary>
	/// Only changes the type; the effect does not run until StartTransition is called.
	/// </summary>
	public virtual void  SetTransition ( TransitionType  type  ){
		transition_type = type;	
	}
	
	private void SetScaleX (float value){
		Vector3 scale = gameObject.transform.localScale;
		scale.x = value;
		gameObject.transform.localScale = scale;
	}
	
	private void SetScaleY (float value){
		Vector3 scale = gameObject.transform.localScale;
		scale.y = value;
		gameObject.transform.localScale = scale;
	}
	
	private void SetScaleZ (float value){
		Vector3 scale = gameObject.transform.localScale;
		scale.z = value;
		gameObject.transform.localScale = scale;
	}
	
	private void SetPositionX (float value){
		Vector3 position = gameObject.transform.localPosition;
		position.x = value;
		gameObject.transform.localPosition = position;
	}
	
	private void SetPositionY (float value){
		Vector3 position = gameObject.transform.localPosition;
		position.y = value;
		gameObject.transform.localPosition = position;
	}
	
	/// <summary>
	/// Writes to the renderer's material on render_object, which is this object itself unless
	/// another object was assigned.
	/// </summary>
	private void SetAlpha (float value){
		Color color = render_object.GetComponent<Renderer>().material.color;
		color.a = value;
		render_object.GetComponent<Renderer>().material.color = color;
	}
}
