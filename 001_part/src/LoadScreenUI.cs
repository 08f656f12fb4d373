using System;
using UnityEngine;

/// <summary>
/// The loading screen shown while a level loads. Instance is set while one exists, so TSGame can
/// tell whether a load screen is up.
/// </summary>
[Serializable]
public class LoadScreenUI : MonoBehaviour
{
	[NonSerialized]
	private static LoadScreenUI instance;

	public static LoadScreenUI Instance
	{
		get { return instance; }
	}

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
