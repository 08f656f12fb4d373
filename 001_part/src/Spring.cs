/*
 * A damped scalar spring: callers accumulate force with AddForce, and each physics step pulls pos
 * toward zero, applies the force, then damps velocity; GetPosition reads pos.
 */
using System;
using AssemblyCSharp;
using UnityEngine;

[Serializable]
public class Spring:MonoBehaviour
{
	public float springConstant;

	public float springDampening;

	protected float pos;

	protected float vel;

	protected float addedForce;

	public Spring()
	{
		this.springConstant = 0.5f;
		this.springDampening = 0.9f;
	}

	public virtual void AddForce(float F){this.addedForce = this.addedForce + F;}

	public virtual void FixedUpdate()
	{
		// With springConstant 0.5 and pos 2, num is -1; the force goes straight into vel, unscaled
		// by fixedDeltaTime, and is cleared so each AddForce lasts one step.
		float num = (0f - this.pos) * this.springConstant;
		this.vel = this.vel + (num + this.addedForce);
		this.pos = this.pos + this.vel * Time.fixedDeltaTime;
		this.addedForce = 0f;
		this.vel = this.vel * this.springDampening;
	}

	public virtual float GetPosition(){return this.pos;}

	public virtual void Main()
	{
	}
}
