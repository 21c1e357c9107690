// Stand-in for the Unity engine's Renderer family and colliders (UnityEngine): Renderer (enabled, shared
// material, per-renderer material instances), MeshRenderer, ParticleSystemRenderer, Collider and
// BoxCollider. Nothing is drawn and nothing collides.
namespace UnityEngine
{
	public class Renderer : Component
	{
		// Never changed in place: Instantiate clones copy the array, but a copy-on-write array is safe either way.
		Material[] shared = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; }
		}

		/// <summary>The first material, made this renderer's own copy on first access.</summary>
		public Material material
		{
			get { return materials[0]; }
			set { sharedMaterial = value; }
		}

		/// <summary>This renderer's own copies of its materials (one blank material when it has none).</summary>
		public Material[] materials
		{
			get
			{
				var result = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
				bool changed = shared.Length == 0;
				for (int i = 0; i < result.Length; i++)
				{
					if (result[i] != null && result[i].instanceOwner == this) continue;
					result[i] = new Material(result[i]);
					result[i].name += " (Instance)";
					result[i].instanceOwner = this;
					changed = true;
				}
				if (changed) shared = result;
				return (Material[])result.Clone();
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider { }
}
