/*
 * Starts looping music for this object's AudioSource. At Start it finds the object named "Camera"
 * and reads Destination from its CameraMovement. A value above 0 picks LairMusic, while 0 or a
 * missing camera keeps the source's own clip, and the choice is handed to TSGame to play.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeMusic : MonoBehaviour
{
	public AudioClip LairMusic;

	/// <summary>
	/// A true flag stops the source and false starts it again.
	/// </summary>
	public virtual void OnApplicationPause(bool focus)
	{
		if (focus)
		{
			GetComponent<AudioSource>().Stop();
		}
		else
		{
			GetComponent<AudioSource>().Play();
		}
	}

	public virtual void Start()
	{
		GameObject cameraObject = ObjectRecycler.GOFind("Camera");
		int destination = 0;
		if ((bool)cameraObject)
		{
			CameraMovement cameraMovement = (CameraMovement)cameraObject.GetComponent(typeof(CameraMovement));
			if (cameraMovement != null)
			{
				destination = cameraMovement.Destination;
			}
		}
		GetComponent<AudioSource>().loop = true;
		if (destination > 0)
		{
			TSGame.GetInstance().PlayMusic(gameObject, LairMusic);
		}
		else
		{
			TSGame.GetInstance().PlayMusic(gameObject, GetComponent<AudioSource>().clip);
		}
	}

	public virtual void DoMusic()
	{
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().clip = LairMusic;
	}

	public virtual void Main()
	{
	}

	public ChangeMusic()
	{
	}
}
