using System;
using UnityEngine;

/// <summary>
/// Destroys its object lifetime seconds after it starts, while isEnabled. TSGame clears isEnabled
/// on the asset templates it keeps hidden, so they stay for copying.
/// </summary>
[Serializable]
public class TSAutoDestruct : MonoBehaviour
{
	public bool isEnabled = true;
	public float lifetime = 1f;

	private float age = 0f;

	public virtual void Update()
	{
		if (!isEnabled)
			return;
		age += Time.deltaTime;
		if (age >= lifetime)
			Destroy(gameObject);
	}
}
