using System;
using UnityEngine;

/// <summary>
/// Holds one character model as its child and swaps it for another by name (Casey's hockey and
/// baseball variants). The old model is detached at once and destroyed at the end of the frame,
/// so GetChild returns the new model straight after Swap.
/// </summary>
[Serializable]
public class MeshSwapper : MonoBehaviour
{
	/// <summary>
	/// The models that can be swapped in, found by their object name.
	/// </summary>
	public GameObject[] models;

	public virtual GameObject GetChild()
	{
		if (transform.childCount <= 0)
		{
			return null;
		}
		return transform.GetChild(0).gameObject;
	}

	/// <summary>
	/// The new model takes the old one's place, turn and size under this object. An unknown
	/// name leaves the current model.
	/// </summary>
	public virtual void Swap(string modelName)
	{
		GameObject prefab = null;
		if (models != null)
		{
			for (int i = 0; i < models.Length; i++)
			{
				if (models[i] != null && models[i].name == modelName)
				{
					prefab = models[i];
					break;
				}
			}
		}
		if (prefab == null)
		{
			Debug.LogWarning("MeshSwapper: no model named " + modelName);
			return;
		}
		GameObject old = GetChild();
		Vector3 localPosition = Vector3.zero;
		Quaternion localRotation = Quaternion.identity;
		Vector3 localScale = Vector3.one;
		if (old != null)
		{
			localPosition = old.transform.localPosition;
			localRotation = old.transform.localRotation;
			localScale = old.transform.localScale;
			old.transform.parent = null;
			Destroy(old);
		}
		GameObject model = (GameObject)Instantiate(prefab);
		model.name = prefab.name;
		model.transform.parent = transform;
		model.transform.localPosition = localPosition;
		model.transform.localRotation = localRotation;
		model.transform.localScale = localScale;
	}
}
