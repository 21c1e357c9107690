// Stand-in for the Unity engine's Material and Shader (UnityEngine): a material stores the property
// values set on it (floats, colours, vectors, textures, offsets/scales) and returns them; shaders are
// names, with global float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

		public int renderQueue = 2000;

		public static Shader Find(string name) { return new Shader { name = name }; }

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
			return id;
		}

		public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }

		public static float GetGlobalFloat(string name)
		{
			return globalFloats.TryGetValue(name, out float value) ? value : 0f;
		}

		internal static void ClearGlobals() { globalFloats.Clear(); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats;
		readonly Dictionary<string, Color> colors;
		readonly Dictionary<string, Vector4> vectors;
		readonly Dictionary<string, Texture> textures;
		readonly Dictionary<string, Vector2> offsets;
		readonly Dictionary<string, Vector2> scales;
		int queue = -1;

		/// <summary>The renderer that made this material as its own instance (Renderer.material).</summary>
		internal Renderer instanceOwner;

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
			floats = new Dictionary<string, float>();
			colors = new Dictionary<string, Color>();
			vectors = new Dictionary<string, Vector4>();
			textures = new Dictionary<string, Texture>();
			offsets = new Dictionary<string, Vector2>();
			scales = new Dictionary<string, Vector2>();
		}

		/// <summary>A copy of source's shader and values (a null source gives an empty material).</summary>
		public Material(Material source) : this(source != null ? source.shader : null)
		{
			if (source == null) return;
			name = source.name;
			queue = source.queue;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.vectors) vectors[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
			foreach (var p in source.scales) scales[p.Key] = p.Value;
		}

		public int renderQueue
		{
			get { return queue >= 0 ? queue : shader != null ? shader.renderQueue : 2000; }
			set { queue = value; }
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { return colors.TryGetValue(name, out Color v) ? v : Color.white; }

		public void SetVector(string name, Vector4 value) { vectors[name] = value; }
		public Vector4 GetVector(string name) { return vectors.TryGetValue(name, out Vector4 v) ? v : Vector4.zero; }

		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture v) ? v : null; }

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }

		public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }
		public Vector2 GetTextureScale(string name) { return scales.TryGetValue(name, out Vector2 v) ? v : Vector2.one; }
	}
}
