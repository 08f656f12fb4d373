/*
 * Scales a camera's view to the screen against a 1024x768 (or 1136x640) layout. Start caches the
 * camera and transform and computes the scale once. A perspective camera takes that scale as its
 * transform scale, and an orthographic one has its size recomputed each Update. Play mode outside
 * final builds adds a GUILayer if none exists.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class TMNTUICamera : MonoBehaviour
{
	Camera mCam;
	Transform mTrans;
	float mScale = 1.0f;
	public float Width;
	public float Height;

	public virtual void Awake()
	{
	}

	public virtual void Start()
	{
		this.mCam = this.GetComponent<Camera>();
		this.mTrans = this.transform;
		this.DetermineScale();
		if (Application.isPlaying && !TSGame.FINAL_BUILD)
		{
			GUILayer guiLayer = this.gameObject.GetComponent(typeof(GUILayer)) as GUILayer;
			
			if (guiLayer == null)
				this.gameObject.AddComponent(typeof(GUILayer));
		}
	}

	void DetermineScale()
	{
		this.Width=Screen.width;
		this.Height=Screen.height;
		// Examples: 2048x1536 gives 2, 800x600 gives 0.78125, 1136x600 gives 0.9375 through the
		// 1136x640 branch, and 1024x768 or 1280x720 falls through to 1.
		if (Screen.width > 1024 && Screen.height > 768)
		{
			this.mScale = Mathf.Min(Screen.width/1024f,  Screen.height/768f);
		}
		else if (Screen.width <= 1024 && Screen.height < 768) 
		{
			this.mScale = Mathf.Min(Screen.width/1024f,  Screen.height/768f);
		}
		else if (Screen.width <= 1136 && Screen.height < 640) 
		{
			this.mScale = Mathf.Min(Screen.width/1136f,  Screen.height/640f);
		}
		else 
		{
			this.mScale = 1.0f;
		}
		
		if (!mCam.orthographic && mScale > 0f)
		{
			float ts = 1f * mScale;
			mTrans.localScale = new Vector3(ts, ts, ts);
		}
	}

	public virtual void Update()
	{
		if (mCam.orthographic)
		{
			// Example: a full-viewport camera on a 1536-high screen with scale 2 and unit lossy
			// scale gets size 384, the same as a 768-high screen at scale 1.
			float scrY0 = mCam.rect.yMin * Screen.height;
			float scrY1 = mCam.rect.yMax * Screen.height;

			// Adjust the camera's size to compensate for the scale
			float adjustedSize = (scrY1 - scrY0) * 0.5f * (mTrans.lossyScale.y) / this.mScale;
			
			if (!Mathf.Approximately(this.mCam.orthographicSize, adjustedSize))
			{
				this.mCam.orthographicSize = adjustedSize;
			}
		}
	}

	public virtual float GetScale()
	{
		return this.mScale;
	}
}
