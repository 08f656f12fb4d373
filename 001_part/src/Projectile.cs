using System;
using UnityEngine;

/// <summary>
/// An enemy shot on the rooftops. It flies in a straight line from where it was spawned, toward
/// -z (at the player) unless SetTargetVector gives another direction, and goes back to the
/// recycler once it is maxDistance from its origin. beam and blast say which weapon fired it;
/// freeze_energy makes a hit freeze the player's speed meter.
/// </summary>
[Serializable]
public class Projectile : MonoBehaviour
{
	public float speed = 10f;
	public float maxDistance = 30f;

	public bool beam;
	public bool blast;
	public bool freeze_energy;

	public Vector3 origin;

	private Vector3 targetVector = new Vector3(0f, 0f, -1f);

	/// <summary>
	/// A recycled shot starts over from where it is placed, heading at the player again.
	/// </summary>
	public virtual void OnEnable()
	{
		origin = transform.position;
		targetVector = new Vector3(0f, 0f, -1f);
	}

	public virtual void SetTargetVector(Vector3 direction)
	{
		targetVector = direction.normalized;
	}

	public virtual void Update()
	{
		transform.position = transform.position + targetVector * (speed * Time.deltaTime);
		if (Vector3.Distance(transform.position, origin) >= maxDistance)
		{
			ObjectRecycler.Release(gameObject);
		}
	}
}
