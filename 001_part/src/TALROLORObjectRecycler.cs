/*
 * Keeps per-name pools of inactive copies of registered prefabs, parented under this object and
 * reachable through a static instance set in Awake. RegisterPool records a prefab and fills its
 * free list either immediately or one copy per frame. GetInstance pops from the end of that list
 * and tops it up when empty, while FreeInstance deactivates objects and returns them. FreePool and
 * FreeLevelPools drop pools and destroy their free copies over several frames.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable()]
public class TALROLORObjectRecycler : MonoBehaviour
{
	/// <summary>
	/// Free, inactive instances per pool name; GetInstance takes from the end of each list and
	/// FreeInstance appends to it.
	/// </summary>
	private Dictionary<string, List<GameObject>> namesToFreeInstances;
	private Dictionary<string, GameObject> namesToPrefabs;
	[System.NonSerialized]
	public static TALROLORObjectRecycler Instance;

	public TALROLORObjectRecycler()
	{
		namesToFreeInstances = new Dictionary<string, List<GameObject>>();
		namesToPrefabs = new Dictionary<string, GameObject>();
	}

	public virtual void Awake()
	{
		// The most recently awakened recycler becomes the shared Instance.
		Instance = this;
	}

	public virtual void RegisterPool(string name, GameObject prefab, int size)
	{
		RegisterPool(name, prefab, size, false);
	}

	public virtual void RegisterPool(string name, GameObject prefab, int size, bool instantiateNow)
	{
		namesToFreeInstances[name] = new List<GameObject>();
		namesToPrefabs[name] = prefab;
		if(instantiateNow)
		{
			FillPool(name, size);
		}
		else
		{
			// The asynchronous fill adds one copy per frame, so a GetInstance call before it
			// finishes may find the list short and fill 15 more synchronously.
			StartCoroutine(FillPoolAsynch(name, size));
		}
	}

	public virtual void FreePool(string name)
	{
		// The list is copied before the pool entries are removed, so the coroutine still holds the
		// objects and destroys them one per frame.
		StartCoroutine(FreePoolAsynch(new List<GameObject>(namesToFreeInstances[name])));
		namesToPrefabs.Remove(name);
		namesToFreeInstances.Remove(name);
	}

	public virtual void RemoveAll()
	{
		namesToPrefabs.Clear();
		namesToFreeInstances.Clear();
		// Free instances are children of this transform, so this destroys them along with anything
		// else parented here.
		foreach(Transform t in transform)
		{
			Destroy(t.gameObject);
		}
	}

	public virtual bool IsPoolRegistered(string name)
	{
		return namesToPrefabs.ContainsKey(name);
	}

	private IEnumerator FillPoolAsynch(string name, int size)
	{
		GameObject cursor = null;
		for(int i = 0; i < size; i++)
		{
			cursor = ((GameObject)Instantiate(namesToPrefabs[name], Vector3.zero, Quaternion.identity));
			cursor.name = name;
			cursor.transform.parent = transform;
			cursor.SetActive(false);

			namesToFreeInstances[name].Add(cursor);
			yield return new WaitForEndOfFrame();
		}
	}

	private void FillPool(string name, int size)
	{
		GameObject cursor = null;
		for(int i = 0; i < size; i++)
		{
			cursor = ((GameObject)Instantiate(((GameObject)namesToPrefabs[name]), Vector3.zero, Quaternion.identity));
			cursor.name = name;
			cursor.transform.parent = transform;
			cursor.SetActive(false);

			namesToFreeInstances[name].Add(cursor);
		}
	}

	private IEnumerator FreePoolAsynch(List<GameObject> stuffToClear)
	{
		int freeCount = stuffToClear.Count;
		for(int i = 0; i < freeCount; i++)
		{
			Destroy(stuffToClear[i]);
			yield return new WaitForEndOfFrame();
		}
	}

	public virtual GameObject GetInstance(string name)
	{
		if(!(namesToFreeInstances.ContainsKey(name)))
		{
			Debug.LogError("Doesn't have pool registered: "+name);
			return null;
		}
		else
		{
			int freeCount = (namesToFreeInstances[name]).Count;
			// Only trailing destroyed entries are stripped; Unity's overloaded == treats a
			// destroyed object as null.
			while((freeCount > 0 && (namesToFreeInstances[name])[freeCount - 1] == null))
			{
				Debug.LogError("Found destroyed member in free pool: "+name);
				namesToFreeInstances[name].RemoveAt(freeCount - 1);
				freeCount--;
			}

			if(freeCount <= 0)
			{
				// An empty pool grows by 15 copies synchronously: 0 free becomes 15, index 14 is
				// returned and 14 remain.
				FillPool(name, 15);
				freeCount = 15;
			}

			// The returned object is still inactive and parented here, so the caller must activate
			// and place it.
			GameObject cursor = (GameObject)(namesToFreeInstances[name])[freeCount - 1];
			namesToFreeInstances[name].RemoveAt(freeCount - 1);
			return cursor;
		}
	}

	public virtual void FreeInstance(string name, GameObject instance)
	{
		if(!(namesToFreeInstances.ContainsKey(name)))
		{
			Debug.LogError("Destroying, because it doesn't have pool registered: "+name);
			Destroy(instance);
		}
		else
		{
			instance.transform.parent = transform;
			instance.SetActive(false);
			// Contains is a linear scan that keeps the same object from being queued twice.
			if(!namesToFreeInstances[name].Contains(instance))
			{
				namesToFreeInstances[name].Add(instance);
			}
			else
			{
				Debug.LogError("Tried to free "+name+" more than once");
			}
		}
	}

	public virtual void FreeLevelPools()
	{
		// Each check guards FreePool, which indexes the dictionary directly and would throw for an
		// unregistered name.
		if(IsPoolRegistered("TimeEnergyPickup"))
		{
			FreePool("TimeEnergyPickup");
		}
		if(IsPoolRegistered("TimeEnergyPickupDrive"))
		{
			FreePool("TimeEnergyPickupDrive");
		}
		if(IsPoolRegistered("CoinDrive"))
		{
			FreePool("CoinDrive");
		}
	}
}
