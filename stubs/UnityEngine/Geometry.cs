// Stand-in for the Unity engine's Rect, Bounds, Ray, RaycastHit, Matrix4x4 and LayerMask (outside code, not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get => x; set { float xm = xMax; x = value; width = xm - x; } }
		public float yMin { get => y; set { float ym = yMax; y = value; height = ym - y; } }
		public float xMax { get => x + width; set => width = value - x; }
		public float yMax { get => y + height; set => height = value - y; }

		public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override bool Equals(object other) => other is Rect r && this == r;
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
		public override string ToString() => string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}

	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 size { get => m_Extents * 2f; set => m_Extents = value * 0.5f; }
		public Vector3 min { get => m_Center - m_Extents; set => SetMinMax(value, max); }
		public Vector3 max { get => m_Center + m_Extents; set => SetMinMax(min, value); }

		public void SetMinMax(Vector3 min, Vector3 max) { m_Extents = (max - min) * 0.5f; m_Center = min + m_Extents; }
		public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }

		public override string ToString() => string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents);
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get => m_Origin; set => m_Origin = value; }
		public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
		public override string ToString() => string.Format("Origin: {0}, Dir: {1}", m_Origin, m_Direction);
	}

	/// <summary>What a raycast hit. The stand-in's Physics hits nothing, so these stay empty unless a test fills them.</summary>
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	/// <summary>A 4x4 matrix, row-major indexing [row, column].</summary>
	public struct Matrix4x4
	{
		/// <summary>
		/// Unity's matrix keeps sixteen float fields, but this stub keeps an array. A default
		/// matrix therefore reads as identity here, not all zeros as in Unity. Copies made after
		/// the array exists share it, so setting an entry through one copy also changes the other.
		/// </summary>
		float[] m;

		public float this[int row, int column]
		{
			get => m == null ? (row == column ? 1f : 0f) : m[row * 4 + column];
			set { if (m == null) m = identity.m; m[row * 4 + column] = value; }
		}

		public static Matrix4x4 identity { get { Matrix4x4 r = new Matrix4x4 { m = new float[16] }; r.m[0] = r.m[5] = r.m[10] = r.m[15] = 1f; return r; } }

		/// <summary>Translation, rotation and scale in one matrix.</summary>
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 r = identity;
			Vector3 cx = q * new Vector3(s.x, 0f, 0f), cy = q * new Vector3(0f, s.y, 0f), cz = q * new Vector3(0f, 0f, s.z);
			for (int i = 0; i < 3; i++) { r[i, 0] = cx[i]; r[i, 1] = cy[i]; r[i, 2] = cz[i]; r[i, 3] = pos[i]; }
			return r;
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// Only these built-in layers are known here, so a layer added in the project's settings
		/// gives -1, while Unity returns its index.
		/// </summary>
		static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };

		/// <summary>The layer index of a named layer, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out int i) ? i : -1;
	}
}
