/*
 * Spawns particle effect prefabs through ObjectRecycler at a given world point.
 */
using System;
using UnityEngine;


[Serializable]
public class EffectManager : MonoBehaviour
{
	public GameObject[] plate_effects;

	public GameObject[] particle_effects;

	SideCam camScript;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
	}

	public virtual GameObject DoEffect(int particle_index, Vector3 point)
	{
		// particle_index must lie within particle_effects; the effect gets no rotation.
		return ObjectRecycler.Fetch(particle_effects[particle_index], new Vector3(point.x, point.y, point.z), Quaternion.identity) as GameObject;
	}
}
