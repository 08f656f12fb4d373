// Stand-in for the Unity engine's immediate-mode GUI and GUI elements: GUI, Gizmos, GUIElement, GUITexture, GUIText, GUILayer (outside code, not rebuilt).
namespace UnityEngine
{
	/// <summary>Nothing is drawn and no one clicks: Button answers false.</summary>
	public static class GUI
	{
		public static bool Button(Rect position, string text) => false;
		public static void Label(Rect position, string text) { }
	}

	/// <summary>Editor-only drawing aids: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public class GUIElement : Behaviour { }

	public class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		/// <summary>Pixel offsets and size of the texture on screen.</summary>
		public Rect pixelInset { get; set; }
	}

	public class GUIText : GUIElement { }

	public class GUILayer : Behaviour { }
}
