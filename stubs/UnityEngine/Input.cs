// Stand-in for the Unity engine's Input, Touch, TouchPhase and KeyCode (outside code, not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		Space = 32, Escape = 27, A = 97, C = 99, D = 100, J = 106, P = 112, Menu = 319, JoystickButton0 = 330
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Input state that the host or a test sets. "Down" and "up" states last one frame: the frame loop
	/// calls EndFrame() after each frame, which also moves Began touches to Stationary and drops
	/// Ended/Canceled ones.
	/// </summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static List<Touch> touchList = new List<Touch>();

		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		/// <summary>The axis value as set (-1..1, no smoothing); 0 for an axis never set.</summary>
		public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

		public static int touchCount => touchList.Count;
		public static Touch[] touches => touchList.ToArray();
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchList.Count) throw new ArgumentException("Index out of bounds.");
			return touchList[index];
		}

		// ---- settable surface for the host and tests ----

		/// <summary>Presses (down for this frame, then held) or releases (up for this frame) a key.</summary>
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed) { if (held.Add(key)) down.Add(key); }
			else if (held.Remove(key)) up.Add(key);
		}

		public static void SetAxis(string axisName, float value) => axes[axisName] = value;

		public static void SetTouches(params Touch[] newTouches) => touchList = new List<Touch>(newTouches ?? new Touch[0]);

		/// <summary>Ends the input frame: one-frame states clear, Began touches become Stationary, Ended/Canceled touches go.</summary>
		public static void EndFrame()
		{
			down.Clear();
			up.Clear();
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) t.phase = TouchPhase.Stationary;
				touchList[i] = t;
			}
		}

		/// <summary>Clears all input state.</summary>
		public static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); axes.Clear(); touchList.Clear();
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}
	}
}
