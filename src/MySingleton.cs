using UnityEngine;

/// <summary>
/// Scene singleton: instance is the scene's object of type T, found on first use and found again
/// once the cached one is destroyed. It never creates one, so it is null while none is in the scene.
/// </summary>
public abstract class MySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T cached;

	public static T instance
	{
		get
		{
			// A destroyed object compares equal to null, so a replaced singleton is looked up again.
			if (cached == null)
			{
				cached = FindObjectOfType(typeof(T)) as T;
			}
			return cached;
		}
	}
}
