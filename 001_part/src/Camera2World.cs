/*
 * Each frame, publishes the attached camera's camera-to-world matrix as a global shader matrix.
 */
using System;
using UnityEngine;

[Serializable]
public class Camera2World : MonoBehaviour
{
	public virtual void Update()
	{
		Shader.SetGlobalMatrix("_Camera2World", GetComponent<Camera>().cameraToWorldMatrix);
	}

	public virtual void Main()
	{
	}
}
