// Stand-in for the Unity engine's rendering types: renderers, Material, Texture, Mesh, Shader, RenderSettings, Skybox, Light, Font (outside code, not rebuilt).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture { }

	public class Shader : Object
	{
		/// <summary>
		/// Does nothing here; in Unity the matrix is stored as a global value that shaders reading
		/// that property name get.
		/// </summary>
		public static void SetGlobalMatrix(string propertyName, Matrix4x4 mat) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		public Vector2 mainTextureScale { get; set; } = Vector2.one;
		public int renderQueue { get; set; } = 2000;

		public Material() { }
		/// <summary>A copy of source, as the engine makes for a renderer's own material.</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
		}

		/// <summary>The main color (the "_Color" property).</summary>
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
		public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get => shared.Length > 0 ? shared[0] : null;
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
		}

		/// <summary>This renderer's own materials: the first read copies the shared ones, as the engine does.</summary>
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < shared.Length; i++) if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])(value ?? new Material[0]).Clone(); instanced = true; }
		}

		public Material material
		{
			get
			{
				if (shared.Length == 0) { shared = new Material[] { new Material() }; instanced = true; }
				Material[] m = materials;
				if (m[0] == null) { m[0] = new Material(); shared[0] = m[0]; }
				return m[0];
			}
			set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		/// <summary>
		/// Keeps nothing in this stub, whereas Unity sets the line's point at that index.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Unlike Unity, whose uv and vertices getters return a fresh copy each time, these hand
		/// out the stored arrays, so writing into an element changes the mesh itself.
		/// </summary>
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] vertices { get; set; } = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool instanced;

		public Mesh sharedMesh { get => shared; set { shared = value; instanced = false; } }

		/// <summary>This filter's own mesh: the first read copies the shared one, as the engine does.</summary>
		public Mesh mesh
		{
			get
			{
				if (!instanced)
				{
					shared = shared == null ? new Mesh() : new Mesh { name = shared.name + " Instance", uv = (Vector2[])shared.uv.Clone(), vertices = (Vector3[])shared.vertices.Clone() };
					instanced = true;
				}
				return shared;
			}
			set { shared = value; instanced = true; }
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox { get; set; }
	}

	public class Skybox : Behaviour
	{
		public Material material { get; set; }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Font : Object { }
}
