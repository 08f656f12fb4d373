// Stand-in for the Unity engine's Vector2, Vector3 and Vector4 (outside code, not rebuilt).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Holds only part of Unity's Vector2: there is no magnitude, normalized, scalar multiplication
	/// or division, == operator, or conversion from Vector3, all of which Unity offers.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 one => new Vector2(1f, 1f);

		public float sqrMagnitude => x * x + y * y;

		public void Set(float newX, float newY) { x = newX; y = newY; }

		public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;

		/// <summary>Unsigned angle in degrees between the two directions.</summary>
		public static float Angle(Vector2 from, Vector2 to)
		{
			float d = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (d < 1E-15f) return 0f;
			return (float)Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

		public override bool Equals(object other) => other is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format("({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float this[int index]
		{
			get { switch (index) { case 0: return x; case 1: return y; case 2: return z; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
			set { switch (index) { case 0: x = value; break; case 1: y = value; break; case 2: z = value; break; default: throw new IndexOutOfRangeException("Invalid Vector3 index!"); } }
		}

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public float sqrMagnitude => x * x + y * y + z * z;
		public Vector3 normalized => Normalize(this);

		public void Normalize() { this = Normalize(this); }

		public static Vector3 Normalize(Vector3 value)
		{
			float m = value.magnitude;
			return m > 1E-05f ? value / m : zero;
		}

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d / m * maxDistanceDelta;
		}

		/// <summary>Turns current towards target by at most maxRadiansDelta and changes its length by at most maxMagnitudeDelta.</summary>
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float curMag = current.magnitude, tarMag = target.magnitude;
			if (curMag < 1E-05f || tarMag < 1E-05f) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 a = current / curMag, b = target / tarMag;
			float angle = (float)Math.Acos(Mathf.Clamp(Dot(a, b), -1f, 1f));
			float newMag = Mathf.MoveTowards(curMag, tarMag, maxMagnitudeDelta);
			if (angle < 1E-06f) return b * newMag;
			float step = Math.Min(maxRadiansDelta, angle);
			Vector3 axis = Cross(a, b);
			if (axis.sqrMagnitude < 1E-12f)
			{
				// Opposite directions: turn about any axis perpendicular to current.
				axis = Cross(a, Math.Abs(a.x) < 0.9f ? right : up);
			}
			Vector3 dir = Quaternion.AngleAxis(step * Mathf.Rad2Deg, axis) * a;
			return dir.normalized * newMag;
		}

		public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
		public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object other) => other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	/// <summary>
	/// Unlike Unity's Vector4, this has no constructor and no operators, so the fields can only be
	/// set one by one after new Vector4().
	/// </summary>
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public override bool Equals(object other) => other is Vector4 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}
