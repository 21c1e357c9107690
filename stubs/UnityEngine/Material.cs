// Stand-in for the Unity engine's Material and Shader (UnityEngine): a material stores the property
// values set on it (floats, vectors, texture offsets/scales) and returns them; shaders are names, with
// global float properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

		public static Shader Find(string name) { return new Shader { name = name }; }

		public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }

		public static float GetGlobalFloat(string name)
		{
			return globalFloats.TryGetValue(name, out float value) ? value : 0f;
		}

		internal static void ClearGlobals() { globalFloats.Clear(); }
	}

	public class Material : Object
	{
		// Values by kind and property name, e.g. "float _Alpha", "offset _MainTex".
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		int queue = -1;

		/// <summary>The renderer that made this material as its own instance (Renderer.material).</summary>
		internal Renderer instanceOwner;

		public Material(Shader shader)
		{
			name = shader != null ? shader.name : "";
		}

		/// <summary>A copy of source's values (a null source gives an empty material).</summary>
		public Material(Material source)
		{
			if (source == null) return;
			name = source.name;
			queue = source.queue;
			values = new Dictionary<string, object>(source.values);
		}

		public int renderQueue
		{
			get { return queue >= 0 ? queue : 2000; }
			set { queue = value; }
		}

		T Get<T>(string key, T fallback) { return values.TryGetValue(key, out object v) ? (T)v : fallback; }

		public void SetFloat(string name, float value) { values["float " + name] = value; }
		public float GetFloat(string name) { return Get("float " + name, 0f); }

		public void SetVector(string name, Vector4 value) { values["vector " + name] = value; }

		public void SetTextureOffset(string name, Vector2 value) { values["offset " + name] = value; }
		public Vector2 GetTextureOffset(string name) { return Get("offset " + name, Vector2.zero); }

		public void SetTextureScale(string name, Vector2 value) { values["scale " + name] = value; }
		public Vector2 GetTextureScale(string name) { return Get("scale " + name, Vector2.one); }
	}
}
