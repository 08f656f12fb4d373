using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of reusable objects, one pool per prefab. Fetch hands out a released copy of the prefab
/// when the pool has one and makes a new copy otherwise; Release deactivates a copy and keeps it,
/// under the recycler, for the next Fetch. The recycler lives on the "_ObjectRecycler" object that
/// Startup creates and survives level loads; Instance adds it there (or makes that object) when
/// none is present yet.
/// </summary>
[Serializable]
public class ObjectRecycler : MonoBehaviour
{
	public const string RecyclerObjectName = "_ObjectRecycler";

	[NonSerialized]
	private static ObjectRecycler instance;

	// Released copies waiting to be handed out again, per prefab.
	private Dictionary<GameObject, List<GameObject>> freeByPrefab = new Dictionary<GameObject, List<GameObject>>();
	// The prefab each copy made here was made from, so Release knows its pool.
	private Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>();

	public static ObjectRecycler Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject holder = GameObject.Find(RecyclerObjectName);
				if (holder == null)
					holder = new GameObject(RecyclerObjectName);
				ObjectRecycler recycler = holder.GetComponent<ObjectRecycler>();
				if (recycler == null)
					recycler = holder.AddComponent<ObjectRecycler>();
				instance = recycler;
			}
			return instance;
		}
	}

	public virtual void Awake()
	{
		if (instance == null)
			instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	/// <summary>
	/// Finds an active object by name or by path ("Parent/Child"). It needs no recycler, so it
	/// works from the first scene on.
	/// </summary>
	public static GameObject GOFind(string nameOrPath)
	{
		return GameObject.Find(nameOrPath);
	}

	public static GameObject Fetch(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return Fetch(prefab, position, rotation, 0);
	}

	/// <summary>
	/// A copy of prefab, active at the given place: a released one if the pool has one, else a new
	/// one. preallocate is the number of copies the pool should hold in all; missing ones are made
	/// at once and kept released.
	/// </summary>
	public static GameObject Fetch(GameObject prefab, Vector3 position, Quaternion rotation, int preallocate)
	{
		return Instance.FetchCopy(prefab, position, rotation, preallocate);
	}

	/// <summary>
	/// Always a new copy of prefab at the given place. It belongs to the prefab's pool, so Release
	/// keeps it for a later Fetch.
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		return Instance.MakeCopy(prefab, position, rotation);
	}

	/// <summary>
	/// Deactivates go and returns it to its pool. An object no pool made is destroyed.
	/// </summary>
	public static void Release(GameObject go)
	{
		if (go == null)
			return;
		Instance.ReleaseCopy(go);
	}

	/// <summary>
	/// Releases go after delay seconds; run it as a coroutine.
	/// </summary>
	public static IEnumerator Release(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		Release(go);
	}

	/// <summary>
	/// Empties the prefab's pool: its released copies are destroyed, and copies still in use are
	/// no longer the pool's (a later Release destroys them).
	/// </summary>
	public static void RemoveAll(GameObject prefab)
	{
		if (instance == null || prefab == null)
			return;
		instance.RemovePool(prefab);
	}

	/// <summary>
	/// Empties every pool, as RemoveAll(prefab) does for one.
	/// </summary>
	public virtual void RemoveAll()
	{
		foreach (GameObject prefab in new List<GameObject>(freeByPrefab.Keys))
			RemovePool(prefab);
		prefabOfCopy.Clear();
	}

	private GameObject FetchCopy(GameObject prefab, Vector3 position, Quaternion rotation, int preallocate)
	{
		List<GameObject> free = FreeList(prefab);
		int made = CountCopies(prefab);
		for (int i = made; i < preallocate; i++)
		{
			GameObject spare = MakeCopy(prefab, Vector3.zero, Quaternion.identity);
			Keep(spare, free);
		}

		// Copies destroyed elsewhere while released are dropped from the pool.
		while (free.Count > 0)
		{
			GameObject copy = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
			if (copy == null)
				continue;
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.SetActive(true);
			return copy;
		}
		return MakeCopy(prefab, position, rotation);
	}

	private GameObject MakeCopy(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		GameObject copy = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		FreeList(prefab);
		prefabOfCopy[copy] = prefab;
		return copy;
	}

	private void ReleaseCopy(GameObject go)
	{
		GameObject prefab;
		if (!prefabOfCopy.TryGetValue(go, out prefab) || !freeByPrefab.ContainsKey(prefab))
		{
			prefabOfCopy.Remove(go);
			go.SetActive(false);
			Destroy(go);
			return;
		}
		List<GameObject> free = freeByPrefab[prefab];
		if (free.Contains(go))
			return;
		Keep(go, free);
	}

	private void Keep(GameObject copy, List<GameObject> free)
	{
		copy.SetActive(false);
		copy.transform.parent = transform;
		free.Add(copy);
	}

	private void RemovePool(GameObject prefab)
	{
		List<GameObject> free;
		if (freeByPrefab.TryGetValue(prefab, out free))
		{
			foreach (GameObject copy in free)
			{
				if (copy != null)
					Destroy(copy);
			}
			freeByPrefab.Remove(prefab);
		}
		List<GameObject> copies = new List<GameObject>();
		foreach (KeyValuePair<GameObject, GameObject> entry in prefabOfCopy)
		{
			if (entry.Value == prefab)
				copies.Add(entry.Key);
		}
		foreach (GameObject copy in copies)
			prefabOfCopy.Remove(copy);
	}

	private List<GameObject> FreeList(GameObject prefab)
	{
		List<GameObject> free;
		if (!freeByPrefab.TryGetValue(prefab, out free))
		{
			free = new List<GameObject>();
			freeByPrefab[prefab] = free;
		}
		return free;
	}

	private int CountCopies(GameObject prefab)
	{
		int count = 0;
		foreach (KeyValuePair<GameObject, GameObject> entry in prefabOfCopy)
		{
			if (entry.Value == prefab && entry.Key != null)
				count++;
		}
		return count;
	}
}
