// Stand-in for Unity's rendering types: Mesh and Texture2D hold their arrays, Material holds its properties,
// TextMesh holds its text, Renderer bounds come from the mesh or the text size; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		public static int globalMaximumLOD = int.MaxValue;

		/// <summary>
		/// Any name gives a new shader, never null; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }

		public static void SetGlobalFloat(string name, float value) { globals[name] = value; }

		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }

		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }

		public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (KeyValuePair<string, object> p in source.properties) properties[p.Key] = p.Value;
			name = source.name;
		}

		internal Material CopyOf() { return new Material(this); }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string name, Color value) { properties[name] = value; }
		public Color GetColor(string name) { object v; return properties.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { object v; return properties.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { object v; return properties.TryGetValue(name, out v) ? v as Texture : null; }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + "_Offset"] = value; }
		public Vector2 GetTextureOffset(string name) { object v; return properties.TryGetValue(name + "_Offset", out v) ? (Vector2)v : Vector2.zero; }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public enum TextureWrapMode { Clamp = 1 }

	public class Texture : Object
	{
		public TextureWrapMode wrapMode;
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D() : this(4, 4) { }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		/// <summary>
		/// Format and mipChain are ignored, so pixels keep full float colour and alpha; Unity
		/// stores them in the format, so an RGB24 texture loses alpha there.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			Resize(width, height);
		}

		public override int width { get; set; }
		public override int height { get; set; }

		public bool Resize(int w, int h)
		{
			width = w;
			height = h;
			pixels = new Color[w * h];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
			return true;
		}

		public Color GetPixel(int x, int y)
		{
			// Coordinates are always clamped here, whatever wrapMode is; Unity clamps or repeats
			// them according to wrapMode.
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			pixels[y * width + x] = color;
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x), y0 = Mathf.FloorToInt(y);
			float fx = x - x0, fy = y - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(a, b, fy);
		}

		public void Apply() { }
	}

	public enum CubemapFace { PositiveX = 0, NegativeX = 1, PositiveY = 2, NegativeY = 3, PositiveZ = 4, NegativeZ = 5 }

	public class Cubemap : Texture
	{
		readonly Texture2D[] faces = new Texture2D[6];

		public Cubemap(int size, TextureFormat format, bool mipChain)
		{
			width = height = size;
			for (int i = 0; i < 6; i++) faces[i] = new Texture2D(size, size);
		}

		public void SetPixel(CubemapFace face, int x, int y, Color color) { faces[(int)face].SetPixel(x, y, color); }

		public Color GetPixel(CubemapFace face, int x, int y) { return faces[(int)face].GetPixel(x, y); }

		public void Apply() { }
	}

	public class Sprite : Object { }

	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		List<int[]> submeshes = new List<int[]> { new int[0] };
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public Vector4[] tangents = new Vector4[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])vertexArray.Clone(); } set { vertexArray = (Vector3[])value.Clone(); } }

		public int vertexCount { get { return vertexArray.Length; } }

		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] s in submeshes) all.AddRange(s);
				return all.ToArray();
			}
			set { submeshes = new List<int[]> { (int[])value.Clone() }; RecalculateBounds(); }
		}

		public int subMeshCount
		{
			get { return submeshes.Count; }
			set
			{
				while (submeshes.Count < value) submeshes.Add(new int[0]);
				while (submeshes.Count > value) submeshes.RemoveAt(submeshes.Count - 1);
			}
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh >= submeshes.Count) subMeshCount = submesh + 1;
			submeshes[submesh] = (int[])triangles.Clone();
			RecalculateBounds();
		}

		public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }

		// the nearest front face a ray (in the mesh's space) meets, a sphere of the radius meeting the face pushed out by it
		internal bool Raycast(Vector3 origin, Vector3 dir, float radius, out float distance, out Vector3[] face)
		{
			distance = float.MaxValue;
			face = null;
			foreach (int[] s in submeshes)
				for (int i = 0; i + 2 < s.Length; i += 3)
				{
					Vector3 a = vertexArray[s[i]], b = vertexArray[s[i + 1]], c = vertexArray[s[i + 2]];
					Vector3 n = Vector3.Cross(b - a, c - a).normalized;
					float dn = Vector3.Dot(dir, n);
					if (dn >= 0f) continue;
					float t = (radius + Vector3.Dot(a - origin, n)) / dn;
					if (t <= 0f || t >= distance) continue;
					Vector3 p = origin + dir * t - n * radius;
					if (Vector3.Dot(Vector3.Cross(b - a, p - a), n) < -1e-3f || Vector3.Dot(Vector3.Cross(c - b, p - b), n) < -1e-3f || Vector3.Dot(Vector3.Cross(a - c, p - c), n) < -1e-3f) continue;
					distance = t;
					face = new Vector3[] { a, b, c };
				}
			return face != null;
		}

		public void Clear()
		{
			vertexArray = new Vector3[0];
			submeshes = new List<int[]> { new int[0] };
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			tangents = new Vector4[0];
		}

		public void RecalculateBounds()
		{
			if (vertexArray.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertexArray[0], Vector3.zero);
			foreach (Vector3 v in vertexArray) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertexArray.Length];
			foreach (int[] s in submeshes)
				for (int i = 0; i + 2 < s.Length; i += 3)
				{
					Vector3 face = Vector3.Cross(vertexArray[s[i + 1]] - vertexArray[s[i]], vertexArray[s[i + 2]] - vertexArray[s[i]]);
					n[s[i]] += face;
					n[s[i + 1]] += face;
					n[s[i + 2]] += face;
				}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}

		// vertices moved by each instance's matrix; one submesh for all (merged) or one for each instance
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			List<Vector3> v = new List<Vector3>(), n = new List<Vector3>();
			List<Vector2> t = new List<Vector2>();
			List<Color> c = new List<Color>();
			List<int[]> subs = new List<int[]>();
			List<int> merged = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				Matrix4x4 m = useMatrices ? ci.transform : Matrix4x4.identity;
				Mesh mesh = ci.mesh;
				int offset = v.Count;
				for (int i = 0; i < mesh.vertexCount; i++)
				{
					v.Add(m.MultiplyPoint3x4(mesh.vertexArray[i]));
					n.Add(i < mesh.normals.Length ? m.MultiplyVector(mesh.normals[i]).normalized : Vector3.zero);
					t.Add(i < mesh.uv.Length ? mesh.uv[i] : Vector2.zero);
					c.Add(i < mesh.colors.Length ? mesh.colors[i] : Color.white);
				}
				int[] tris = mesh.GetTriangles(ci.subMeshIndex);
				for (int i = 0; i < tris.Length; i++) tris[i] += offset;
				if (mergeSubMeshes) merged.AddRange(tris); else subs.Add(tris);
			}
			if (mergeSubMeshes) subs.Add(merged.ToArray());
			// Tangents are not combined and keep whatever they held before, unlike Unity, which
			// merges them with the other vertex data.
			vertexArray = v.ToArray();
			normals = n.ToArray();
			uv = t.ToArray();
			colors = c.ToArray();
			submeshes = subs;
			RecalculateBounds();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh
		{
			// Returns the shared mesh itself, so edits reach every user of it; Unity's mesh getter
			// first replaces it with a copy owned by this filter.
			get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[] { new Material() };
		bool instanced;
		public bool enabled = true;

		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new Material[] { value }; instanced = false; } }

		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }

		public Material material
		{
			get { Instance(); return shared.Length > 0 ? shared[0] : null; }
			set { shared = new Material[] { value }; instanced = true; }
		}

		public Material[] materials
		{
			get { Instance(); return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); instanced = true; }
		}

		void Instance()
		{
			if (instanced) return;
			instanced = true;
			for (int i = 0; i < shared.Length; i++)
				if (shared[i] != null) shared[i] = shared[i].CopyOf();
		}

		public virtual Bounds bounds
		{
			get
			{
				TextMesh text = GetComponent<TextMesh>();
				if (text != null) return text.TextBounds();
				MeshFilter f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				return WorldBounds(transform, f.sharedMesh.bounds);
			}
		}

		internal static Bounds WorldBounds(Transform t, Bounds local)
		{
			Vector3 c = local.center, e = local.extents;
			Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public enum TextAnchor { }

	public enum TextAlignment { }

	public enum FontStyle { }

	public class Font : Object { }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1f;
		public int fontSize;
		public float lineSpacing = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public FontStyle fontStyle;
		public Font font;
		public bool richText = true;
		public float tabSize = 4f;

		internal Bounds TextBounds()
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float size = characterSize * 0.1f * (fontSize > 0 ? fontSize : 13);
			Vector3 extent = new Vector3(longest * size * 0.5f, lines.Length * size * lineSpacing, 0f);
			return Renderer.WorldBounds(transform, new Bounds(Vector3.zero, extent));
		}
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			if (orthographic)
				return new Vector3(0.5f + local.x / (2f * orthographicSize * aspect), 0.5f + local.y / (2f * orthographicSize), local.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * (local.z == 0f ? 0.0001f : local.z);
			return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		/// <summary>
		/// Nothing is rendered and the cubemap keeps its pixels, yet the call reports success;
		/// Unity renders the faces that the mask selects.
		/// </summary>
		public bool RenderToCubemap(Cubemap cubemap, int faceMask) { return true; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		public int value;

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }

		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
				if (names[i] == layerName) return i;
			// An unknown name claims the first free layer from 10 up instead of giving -1 as in
			// Unity, so GetMask also keeps such names in the mask.
			for (int i = 10; i < 32; i++)
				if (names[i] == null) { names[i] = layerName; return i; }
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
