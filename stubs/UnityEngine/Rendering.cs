// Stand-in for the Unity engine (UnityEngine): renderers, materials, shaders, textures, meshes, lights,
// cameras (with real projection maths), render settings, terrain and particle systems. Nothing is drawn:
// these hold what the game sets and give back what it reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	// ----- renderers -----

	public class Renderer : Component
	{
		[SerializeField] bool m_enabled = true;
		[SerializeField] Material[] m_materials = new Material[0];
		// Which slots hold this renderer's own copy (made by reading material/materials); not copied by Instantiate.
		bool[] m_owned = new bool[0];

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		/// <summary>True while the renderer is enabled and on an active object (no culling here).</summary>
		public bool isVisible
		{
			get { return m_enabled && !m_destroyed && gameObject != null && gameObject.activeInHierarchy; }
		}

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { SetSlot(0, value, false); }
		}

		/// <summary>The renderer's own copy of its first material, made on the first read (a new material when it has none).</summary>
		public Material material
		{
			get { return OwnedAt(0); }
			set { SetSlot(0, value, true); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set
			{
				m_materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_owned = new bool[m_materials.Length];
			}
		}

		/// <summary>The renderer's own copies of all its materials, each made on the first read.</summary>
		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_materials.Length];
				for (int i = 0; i < result.Length; i++)
					result[i] = OwnedAt(i);
				return result;
			}
			set
			{
				m_materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_owned = new bool[m_materials.Length];
				for (int i = 0; i < m_owned.Length; i++)
					m_owned[i] = true;
			}
		}

		Material OwnedAt(int index)
		{
			if (m_owned.Length != m_materials.Length)
				Array.Resize(ref m_owned, m_materials.Length);
			if (index >= m_materials.Length)
			{
				SetSlot(index, new Material(Shader.Find("Diffuse")), true);
				return m_materials[index];
			}
			if (!m_owned[index] || m_materials[index] == null)
			{
				Material source = m_materials[index];
				Material copy = source != null ? new Material(source) : new Material(Shader.Find("Diffuse"));
				copy.name = (source != null ? source.name : "Default-Diffuse") + " (Instance)";
				m_materials[index] = copy;
				m_owned[index] = true;
			}
			return m_materials[index];
		}

		void SetSlot(int index, Material value, bool owned)
		{
			if (index >= m_materials.Length)
				Array.Resize(ref m_materials, index + 1);
			if (m_owned.Length != m_materials.Length)
				Array.Resize(ref m_owned, m_materials.Length);
			m_materials[index] = value;
			m_owned[index] = owned;
		}

		/// <summary>The mesh this renderer draws, if it has one (used for bounds).</summary>
		internal virtual Mesh BoundsMesh
		{
			get
			{
				MeshFilter filter = gameObject != null ? gameObject.GetComponent<MeshFilter>() : null;
				return filter != null ? filter.sharedMesh : null;
			}
		}

		/// <summary>World-space box: the mesh's bounds carried through the transform when there is a mesh
		/// with vertices, else a box at the transform's position the size of its lossy scale.</summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Mesh mesh = BoundsMesh;
				if (mesh != null && mesh.vertexCount > 0)
				{
					Bounds local = mesh.bounds;
					Vector3 min = local.min, max = local.max;
					Bounds world = new Bounds(t.TransformPoint(min), Vector3.zero);
					for (int i = 1; i < 8; i++)
					{
						Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
						world.Encapsulate(t.TransformPoint(corner));
					}
					return world;
				}
				Vector3 s = t.lossyScale;
				return new Bounds(t.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		[SerializeField] Transform[] m_bones = new Transform[0];
		[SerializeField] Mesh m_sharedMesh;

		public Transform[] bones
		{
			get { return m_bones; }
			set { m_bones = value ?? new Transform[0]; }
		}

		internal override Mesh BoundsMesh { get { return m_sharedMesh; } }
	}

	public class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_positions = new Vector3[0];
		[SerializeField] bool m_useWorldSpace = true;
		[SerializeField] float m_startWidth = 1f;
		[SerializeField] float m_endWidth = 1f;
		[SerializeField] Color m_startColor = Color.white;
		[SerializeField] Color m_endColor = Color.white;

		public bool useWorldSpace { get { return m_useWorldSpace; } set { m_useWorldSpace = value; } }

		public void SetVertexCount(int count)
		{
			Array.Resize(ref m_positions, Math.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= m_positions.Length)
				throw new IndexOutOfRangeException("LineRenderer.SetPosition: index out of bounds");
			m_positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
			m_startWidth = start;
			m_endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			m_startColor = start;
			m_endColor = end;
		}

		/// <summary>Stand-in read-back of what SetVertexCount/SetPosition/SetWidth/SetColors set.</summary>
		internal int VertexCount { get { return m_positions.Length; } }
		internal Vector3 GetPosition(int index) { return m_positions[index]; }
		internal float StartWidth { get { return m_startWidth; } }
		internal float EndWidth { get { return m_endWidth; } }
		internal Color StartColor { get { return m_startColor; } }
		internal Color EndColor { get { return m_endColor; } }
	}

	// ----- materials and shaders -----

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_byName = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();

		public Shader()
		{
		}

		/// <summary>One shared Shader per name, made on the first request (every name is found).</summary>
		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader shader;
			// Unity returns null for a name with no shader in the build; this stub makes and keeps
			// a new Shader for any non-null name.
			if (!s_byName.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_byName[name] = shader;
			}
			return shader;
		}

		/// <summary>
		/// Always true in this stub; Unity reports false when the shader cannot run on the current
		/// graphics hardware.
		/// </summary>
		public bool isSupported { get { return true; } }

		static readonly Dictionary<string, object> s_globals = new Dictionary<string, object>();
	}

	public class Material : Object
	{
		// Property tables are lists of [Serializable] entries so that Object.Instantiate(material) copies them.
		[Serializable]
		internal sealed class Entry<T>
		{
			public string key;
			public T value;
		}

		[SerializeField] Shader m_shader;
		[SerializeField] List<Entry<Color>> m_colors = new List<Entry<Color>>();
		[SerializeField] List<Entry<float>> m_floats = new List<Entry<float>>();
		[SerializeField] List<Entry<Vector4>> m_vectors = new List<Entry<Vector4>>();
		[SerializeField] List<Entry<Texture>> m_textures = new List<Entry<Texture>>();
		[SerializeField] List<Entry<Vector2>> m_offsets = new List<Entry<Vector2>>();
		[SerializeField] List<Entry<Vector2>> m_scales = new List<Entry<Vector2>>();
		[SerializeField] List<Entry<Matrix4x4>> m_matrices = new List<Entry<Matrix4x4>>();
		[SerializeField] int m_renderQueue = -1;
		[SerializeField] string[] m_keywords = new string[0];

		Material()
		{
		}

		public Material(Shader shader)
		{
			m_shader = shader;
			name = "";
		}

		public Material(Material source)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			name = source.name;
			m_shader = source.m_shader;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader
		{
			get { return m_shader; }
			set { m_shader = value; }
		}

		// ----- the usual properties -----

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		// ----- by name -----

		static Entry<T> Find<T>(List<Entry<T>> list, string key)
		{
			for (int i = 0; i < list.Count; i++)
				if (list[i].key == key)
					return list[i];
			return null;
		}

		static bool TryGet<T>(List<Entry<T>> list, string key, out T value)
		{
			Entry<T> e = Find(list, key);
			value = e != null ? e.value : default(T);
			return e != null;
		}

		static void Set<T>(List<Entry<T>> list, string key, T value)
		{
			Entry<T> e = Find(list, key);
			if (e == null)
			{
				e = new Entry<T>();
				e.key = key;
				list.Add(e);
			}
			e.value = value;
		}

		static void CopyList<T>(List<Entry<T>> from, List<Entry<T>> to)
		{
			foreach (Entry<T> e in from)
				Set(to, e.key, e.value);
		}

		/// <summary>"_Color" reads white until set; other colours read clear until set.</summary>
		public Color GetColor(string propertyName)
		{
			Color c;
			if (TryGet(m_colors, propertyName, out c))
				return c;
			return propertyName == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string propertyName, Color color) { Set(m_colors, propertyName, color); }

		public float GetFloat(string propertyName)
		{
			float f;
			TryGet(m_floats, propertyName, out f);
			return f;
		}

		public void SetFloat(string propertyName, float value) { Set(m_floats, propertyName, value); }

		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			if (TryGet(m_vectors, propertyName, out v))
				return v;
			Color c;
			if (TryGet(m_colors, propertyName, out c))
				return new Vector4(c.r, c.g, c.b, c.a);
			return new Vector4(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 vector) { Set(m_vectors, propertyName, vector); }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			TryGet(m_textures, propertyName, out t);
			return t;
		}

		public void SetTexture(string propertyName, Texture texture) { Set(m_textures, propertyName, texture); }

		public void SetTextureOffset(string propertyName, Vector2 offset) { Set(m_offsets, propertyName, offset); }

		/// <summary>(1, 1) until set.</summary>
		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			if (TryGet(m_scales, propertyName, out v))
				return v;
			return new Vector2(1f, 1f);
		}

		/// <summary>True once the property was set by any setter; "_Color" and "_MainTex" always.</summary>
		public bool HasProperty(string propertyName)
		{
			// Unity answers from the properties the shader declares; this stub has no shader
			// properties, so it answers from the names the setters have stored.
			if (propertyName == "_Color" || propertyName == "_MainTex")
				return true;
			return Find(m_colors, propertyName) != null || Find(m_floats, propertyName) != null
				|| Find(m_vectors, propertyName) != null || Find(m_textures, propertyName) != null
				|| Find(m_offsets, propertyName) != null || Find(m_scales, propertyName) != null
				|| Find(m_matrices, propertyName) != null;
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null)
				throw new ArgumentNullException("mat");
			CopyList(mat.m_colors, m_colors);
			CopyList(mat.m_floats, m_floats);
			CopyList(mat.m_vectors, m_vectors);
			CopyList(mat.m_textures, m_textures);
			CopyList(mat.m_offsets, m_offsets);
			CopyList(mat.m_scales, m_scales);
			CopyList(mat.m_matrices, m_matrices);
			m_renderQueue = mat.m_renderQueue;
			m_keywords = (string[])mat.m_keywords.Clone();
		}
	}

	// ----- textures -----

	public enum RenderTextureFormat
	{
		ARGB32,
		Depth,
		ARGBHalf,
		Shadowmap,
		RGB565,
		ARGB4444,
		ARGB1555,
		Default,
		ARGB2101010,
		DefaultHDR,
		ARGBFloat,
		RGFloat,
		RGHalf,
		RFloat,
		RHalf,
		R8
	}

	public class Texture : Object
	{
		[SerializeField] int m_width;
		[SerializeField] int m_height;

		public virtual int width
		{
			get { return m_width; }
			set { m_width = value; }
		}

		public virtual int height
		{
			get { return m_height; }
			set { m_height = value; }
		}
	}

	public class Texture2D : Texture
	{
		[SerializeField] Color[] m_pixels = new Color[0];
		[SerializeField] bool m_mipmap = true;

		Texture2D()
		{
		}

		public Texture2D(int width, int height) : this(width, height, true)
		{
		}

		public Texture2D(int width, int height, bool mipmap)
		{
			m_mipmap = mipmap;
			Allocate(width, height);
		}

		void Allocate(int w, int h)
		{
			base.width = Math.Max(0, w);
			base.height = Math.Max(0, h);
			m_pixels = new Color[base.width * base.height];
		}

		public override int width
		{
			get { return base.width; }
			set { Resize(value, height); }
		}

		public override int height
		{
			get { return base.height; }
			set { Resize(width, value); }
		}

		/// <summary>Changes the size; the pixels become clear, as Unity leaves them undefined.</summary>
		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		public Color[] GetPixels()
		{
			return (Color[])m_pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null)
				throw new ArgumentNullException("colors");
			if (colors.Length < m_pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels: array size does not match the texture size");
			Array.Copy(colors, m_pixels, m_pixels.Length);
		}

		/// <summary>
		/// Unity uploads the pixels to the graphics card here; this stub has nothing to upload, and
		/// GetPixels already reads what SetPixels wrote.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>There is no frame buffer: the pixels are left as they are.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
		}

		public static Texture2D whiteTexture
		{
			get
			{
				// Each read builds a new texture in this stub, where Unity hands back one shared
				// built-in white texture.
				Texture2D t = new Texture2D(4, 4, false);
				Color[] px = t.m_pixels;
				for (int i = 0; i < px.Length; i++)
					px[i] = Color.white;
				return t;
			}
		}
	}

	public class RenderTexture : Texture
	{
		[SerializeField] int m_depth;
		[SerializeField] RenderTextureFormat m_format;

		RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			m_depth = depth;
			m_format = format;
		}

		public RenderTextureFormat format { get { return m_format; } }

		/// <summary>The render texture drawn into; null is the screen.</summary>
		public static RenderTexture active { get; set; }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
		{
			// Unity hands out a pooled texture that ReleaseTemporary gives back to the pool; here
			// every call makes a new one and ReleaseTemporary does nothing.
			return new RenderTexture(width, height, depthBuffer, format);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	// ----- meshes -----

	public class Mesh : Object
	{
		[SerializeField] Vector3[] m_vertices = new Vector3[0];
		[SerializeField] Vector3[] m_normals = new Vector3[0];
		[SerializeField] Vector4[] m_tangents = new Vector4[0];
		[SerializeField] Vector2[] m_uv = new Vector2[0];
		[SerializeField] Vector2[] m_uv2 = new Vector2[0];
		[SerializeField] Color[] m_colors = new Color[0];
		[SerializeField] int[] m_triangles = new int[0];
		[SerializeField] Bounds m_bounds;

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
		}

		public int vertexCount { get { return m_vertices.Length; } }

		public Bounds bounds
		{
			get { return m_bounds; }
			set { m_bounds = value; }
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				m_bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			for (int i = 1; i < m_vertices.Length; i++)
				b.Encapsulate(m_vertices[i]);
			m_bounds = b;
		}

		internal Mesh Copy()
		{
			Mesh m = new Mesh();
			m.name = name;
			m.m_vertices = (Vector3[])m_vertices.Clone();
			m.m_normals = (Vector3[])m_normals.Clone();
			m.m_tangents = (Vector4[])m_tangents.Clone();
			m.m_uv = (Vector2[])m_uv.Clone();
			m.m_uv2 = (Vector2[])m_uv2.Clone();
			m.m_colors = (Color[])m_colors.Clone();
			m.m_triangles = (int[])m_triangles.Clone();
			m.m_bounds = m_bounds;
			return m;
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_sharedMesh;
		bool m_owned;

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set { m_sharedMesh = value; m_owned = false; }
		}

		/// <summary>The filter's own copy of its mesh, made on the first read (a new empty mesh when it has none).</summary>
		public Mesh mesh
		{
			get
			{
				if (!m_owned || m_sharedMesh == null)
				{
					Mesh copy = m_sharedMesh != null ? m_sharedMesh.Copy() : new Mesh();
					if (m_sharedMesh != null)
						copy.name = m_sharedMesh.name + " Instance";
					m_sharedMesh = copy;
					m_owned = true;
				}
				return m_sharedMesh;
			}
			set { m_sharedMesh = value; m_owned = true; }
		}
	}

	// ----- drawing calls (nothing is drawn) -----

	public static class Graphics
	{
		// Graphics.Blit(tex, null) picks Blit(Texture, RenderTexture): the Material overload has an
		// optional pass, and C# prefers the candidate that needs no default argument.
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, Material mat, int pass = -1)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
		}
	}

	public static class GL
	{

		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	// ----- scene lighting and fog -----

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; } = 0.01f;
		public static float fogStartDistance { get; set; } = 0f;
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public enum LightType
	{
		Spot,
		Directional,
		Point,
		Area
	}

	public class Light : Behaviour
	{
		[SerializeField] Color m_color = Color.white;
		[SerializeField] float m_intensity = 1f;

		public Color color { get { return m_color; } set { m_color = value; } }
		public float intensity { get { return m_intensity; } set { m_intensity = value; } }
	}

	// ----- cameras -----

	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		[SerializeField] float m_fieldOfView = 60f;
		[SerializeField] float m_nearClipPlane = 0.3f;
		[SerializeField] bool m_orthographic;
		[SerializeField] float m_orthographicSize = 5f;
		[SerializeField] Color m_backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
		[SerializeField] Rect m_rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] RenderTexture m_targetTexture;
		[SerializeField] float m_aspect;
		[SerializeField] bool m_aspectSet;

		/// <summary>The first enabled Camera on an active GameObject tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera"))
						return c;
				}
				return null;
			}
		}

		/// <summary>The camera being rendered; there is no rendering, so this is Camera.main.</summary>
		public static Camera current { get { return main; } }

		public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		/// <summary>Unity 4's older name of orthographic.</summary>
		public bool isOrthoGraphic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }

		int TargetWidth { get { return m_targetTexture != null ? m_targetTexture.width : Screen.width; } }
		int TargetHeight { get { return m_targetTexture != null ? m_targetTexture.height : Screen.height; } }

		/// <summary>The viewport rect in pixels of the screen (or of the target texture).</summary>
		public Rect pixelRect
		{
			get
			{
				float w = TargetWidth, h = TargetHeight;
				return new Rect(m_rect.x * w, m_rect.y * h, m_rect.width * w, m_rect.height * h);
			}
			set
			{
				float w = TargetWidth, h = TargetHeight;
				m_rect = new Rect(w != 0f ? value.x / w : 0f, h != 0f ? value.y / h : 0f, w != 0f ? value.width / w : 0f, h != 0f ? value.height / h : 0f);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		/// <summary>Width over height: the viewport's in pixels until set, and again after ResetAspect.</summary>
		public float aspect
		{
			get
			{
				if (m_aspectSet)
					return m_aspect;
				float h = pixelHeight;
				return h > 0f ? pixelWidth / h : 1f;
			}
			set
			{
				m_aspect = value;
				m_aspectSet = true;
			}
		}

		// ----- projection -----
		// Camera space: x right, y up, z along the transform's forward (scale ignored, as Unity's view matrix does).
		// Viewport: 0..1 across the camera's rect, origin bottom-left; screen: pixels; z stays the depth along forward.

		Vector3 WorldToCamera(Vector3 world)
		{
			return transform.InverseTransformDirection(world - transform.position);
		}

		Vector3 CameraToWorld(Vector3 local)
		{
			return transform.position + transform.TransformDirection(local);
		}

		/// <summary>Half the height and width of the view at depth z (constant when orthographic).</summary>
		void HalfExtents(float z, out float halfWidth, out float halfHeight)
		{
			if (m_orthographic)
				halfHeight = m_orthographicSize;
			else
				halfHeight = z * (float)Math.Tan(m_fieldOfView * 0.5 * Math.PI / 180.0);
			halfWidth = halfHeight * aspect;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = WorldToCamera(position);
			float hw, hh;
			if (m_orthographic)
				HalfExtents(c.z, out hw, out hh);
			else
				HalfExtents(1f, out hw, out hh);
			// perspective divides by depth: x / (z * tan) == (x / z) / tan
			float x = m_orthographic ? c.x : (c.z != 0f ? c.x / c.z : 0f);
			float y = m_orthographic ? c.y : (c.z != 0f ? c.y / c.z : 0f);
			float vx = hw != 0f ? 0.5f + 0.5f * x / hw : 0.5f;
			float vy = hh != 0f ? 0.5f + 0.5f * y / hh : 0.5f;
			return new Vector3(vx, vy, c.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float z = position.z;
			float hw, hh;
			HalfExtents(z, out hw, out hh);
			Vector3 local = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, z);
			return CameraToWorld(local);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		/// <summary>A ray from the near plane through the point (perspective: away from the camera's position; orthographic: along forward).</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, m_nearClipPlane));
			Vector3 direction = m_orthographic ? transform.forward : (origin - transform.position).normalized;
			return new Ray(origin, direction);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}
	}

	// ----- terrain -----

	public class Terrain : Behaviour
	{
		[SerializeField] Material m_materialTemplate;

		public Material materialTemplate { get { return m_materialTemplate; } set { m_materialTemplate = value; } }

		/// <summary>
		/// Does nothing in this stub; Unity applies pending terrain changes so they take effect.
		/// </summary>
		public void Flush()
		{
		}
	}

	// ----- particles -----

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			Vector3 m_position;
			Vector3 m_velocity;
			float m_lifetime;
			float m_startLifetime;
			float m_size;
			float m_rotation;
			float m_angularVelocity;
			Color m_color;
			uint m_randomSeed;

			public Vector3 position { get { return m_position; } set { m_position = value; } }
			public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
			/// <summary>Seconds left to live.</summary>
			public float lifetime { get { return m_lifetime; } set { m_lifetime = value; } }
			public float startLifetime { get { return m_startLifetime; } set { m_startLifetime = value; } }
			public float size { get { return m_size; } set { m_size = value; } }
			public float rotation { get { return m_rotation; } set { m_rotation = value; } }
			public float angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }
			public Color color { get { return m_color; } set { m_color = value; } }
			public uint randomSeed { get { return m_randomSeed; } set { m_randomSeed = value; } }
		}

		[SerializeField] bool m_loop = true;
		[SerializeField] float m_duration = 5f;
		[SerializeField] float m_emissionRate = 10f;
		[SerializeField] bool m_enableEmission = true;
		[SerializeField] float m_startLifetime = 5f;
		[SerializeField] float m_startSpeed = 5f;
		[SerializeField] float m_startSize = 1f;
		[SerializeField] float m_startRotation;
		[SerializeField] float m_startDelay;
		[SerializeField] Color m_startColor = Color.white;
		[SerializeField] float m_gravityModifier;
		[SerializeField] int m_maxParticles = 1000;
		[SerializeField] float m_playbackSpeed = 1f;

		readonly List<Particle> m_particles = new List<Particle>();
		bool m_playing;
		bool m_paused;
		float m_time;
		float m_emitAccumulator;
		uint m_seed = 1;

		public bool isPlaying { get { return m_playing && !m_paused; } }

		public bool loop { get { return m_loop; } set { m_loop = value; } }
		/// <summary>Seconds in one cycle of the system (5 by default).</summary>
		public float duration { get { return m_duration; } }
		public float emissionRate { get { return m_emissionRate; } set { m_emissionRate = value; } }
		public float startLifetime { get { return m_startLifetime; } set { m_startLifetime = value; } }
		public float startSpeed { get { return m_startSpeed; } set { m_startSpeed = value; } }
		public int maxParticles { get { return m_maxParticles; } set { m_maxParticles = Math.Max(0, value); } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			m_playing = true;
			m_paused = false;
			if (withChildren)
				ForChildren(delegate(ParticleSystem p) { p.Play(false); });
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			if (m_playing)
				m_paused = true;
			if (withChildren)
				ForChildren(delegate(ParticleSystem p) { p.Pause(false); });
		}

		/// <summary>Stops emitting; the living particles are kept until they die.</summary>
		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_playing = false;
			m_paused = false;
			m_time = 0f;
			m_emitAccumulator = 0f;
			if (withChildren)
				ForChildren(delegate(ParticleSystem p) { p.Stop(false); });
		}

		public void Clear(bool withChildren)
		{
			m_particles.Clear();
			if (withChildren)
				ForChildren(delegate(ParticleSystem p) { p.Clear(false); });
		}

		public bool IsAlive(bool withChildren)
		{
			if (m_playing || m_particles.Count > 0)
				return true;
			bool alive = false;
			if (withChildren)
				ForChildren(delegate(ParticleSystem p) { alive |= p.IsAlive(false); });
			return alive;
		}

		void ForChildren(Action<ParticleSystem> action)
		{
			if (gameObject == null)
				return;
			foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>())
				if (p != this)
					action(p);
		}

		/// <summary>Adds count particles (up to maxParticles) at the transform's position, moving along its forward at startSpeed.</summary>
		public void Emit(int count)
		{
			Vector3 position = transform.position;
			Vector3 forward = transform.forward;
			for (int i = 0; i < count && m_particles.Count < m_maxParticles; i++)
			{
				Particle p = new Particle();
				p.position = position;
				p.velocity = forward * m_startSpeed;
				p.lifetime = m_startLifetime;
				p.startLifetime = m_startLifetime;
				p.size = m_startSize;
				p.rotation = m_startRotation;
				p.color = m_startColor;
				p.randomSeed = m_seed++;
				m_particles.Add(p);
			}
		}

		/// <summary>Copies the living particles into the array (as many as fit); returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			if (particles == null)
				throw new ArgumentNullException("particles");
			int n = Math.Min(particles.Length, m_particles.Count);
			m_particles.CopyTo(0, particles, 0, n);
			return n;
		}

		/// <summary>Replaces the living particles with the first size of the array (particles with lifetime at or below 0 die).</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			m_particles.Clear();
			if (particles == null)
				return;
			int n = Math.Min(Math.Min(size, particles.Length), m_maxParticles);
			for (int i = 0; i < n; i++)
				if (particles[i].lifetime > 0f)
					m_particles.Add(particles[i]);
		}

		internal void Advance(float deltaTime, bool force)
		{
			if (m_paused && !force)
				return;
			float dt = deltaTime * m_playbackSpeed;
			if (dt <= 0f)
				return;
			// Unity scales Physics.gravity by the modifier; this stub uses a fixed downward 9.81
			// instead, whatever the physics settings.
			Vector3 gravity = new Vector3(0f, -9.81f * m_gravityModifier, 0f);
			for (int i = m_particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0f)
				{
					m_particles.RemoveAt(i);
					continue;
				}
				p.velocity = p.velocity + gravity * dt;
				p.position = p.position + p.velocity * dt;
				p.rotation += p.angularVelocity * dt;
				m_particles[i] = p;
			}
			if (!m_playing)
				return;
			m_time += dt;
			if (m_enableEmission && m_emissionRate > 0f && m_time >= m_startDelay)
			{
				m_emitAccumulator += dt * m_emissionRate;
				int whole = (int)m_emitAccumulator;
				if (whole > 0)
				{
					m_emitAccumulator -= whole;
					Emit(whole);
				}
			}
			if (m_time >= m_duration + m_startDelay)
			{
				if (m_loop)
					m_time -= m_duration;
				else
				{
					m_playing = false;
					m_time = 0f;
				}
			}
		}

		/// <summary>Advances every live particle system by deltaTime (called by the frame loop through Animator.AdvanceAll).</summary>
		internal static void AdvanceAll(float deltaTime)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(ParticleSystem)))
				((ParticleSystem)o).Advance(deltaTime, false);
		}
	}
}
