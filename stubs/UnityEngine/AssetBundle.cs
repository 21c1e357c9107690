// Stand-in for the Unity engine's AssetBundle (UnityEngine): a pack file's bytes are UTF-8 text naming a
// placeholder prefab; the host registers those prefabs by name (as an asset database holds them), and
// mainAsset gives the registered prefab for the name in the file.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		bool unloaded;

		/// <summary>Host side: the prefab that a pack file naming `name` holds.</summary>
		public static void RegisterPrefab(string name, GameObject prefab) { prefabs[name] = prefab; }

		internal static void ClearPrefabs() { prefabs.Clear(); }

		internal static AssetBundle FromBytes(byte[] data)
		{
			return new AssetBundle { name = Encoding.UTF8.GetString(data).Trim() };
		}

		/// <summary>The registered prefab for the file's name; null when unknown or after Unload.</summary>
		public Object mainAsset
		{
			get { return !unloaded && prefabs.TryGetValue(name, out GameObject prefab) ? prefab : null; }
		}

		/// <summary>The registered prefab stays with the host (a later load of the pack gives it again).</summary>
		public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
	}
}
