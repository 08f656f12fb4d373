// Stand-in for the Unity engine's Camera and CameraClearFlags (outside code, not rebuilt).
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	/// <summary>
	/// A camera's settings and its screen/world mapping: the camera sits at its transform, looks along
	/// its forward (+z rotated), and projects orthographically or by fieldOfView onto its screen rect.
	/// </summary>
	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public int cullingMask { get; set; } = -1;
		public float nearClipPlane { get; set; } = 0.3f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		/// <summary>Viewport rect, in 0..1 of the screen.</summary>
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		public int pixelWidth => (int)(rect.width * Screen.width);
		public int pixelHeight => (int)(rect.height * Screen.height);
		public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

		/// <summary>The first enabled camera tagged MainCamera, else the first enabled camera, else null.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
					if (c.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		/// <summary>Camera space to world; like the engine, camera space looks down -z.</summary>
		public Matrix4x4 cameraToWorldMatrix => Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f));

		float HalfHeightAt(float dist) => orthographic ? orthographicSize : dist * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeightAt(v.z);
			Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeightAt(local.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f, (local.y / h + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) =>
			new Vector3((p.x - rect.x * Screen.width) / pixelWidth, (p.y - rect.y * Screen.height) / pixelHeight, p.z);

		public Vector3 ViewportToScreenPoint(Vector3 v) =>
			new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z);

		/// <summary>A screen point (pixels, z = distance in front of the camera) to world space.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

		public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : near - transform.position;
			return new Ray(near, dir);
		}
	}
}
