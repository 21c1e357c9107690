/*
 * Holds a fixed number of equal-sized textures and lends them out by index, with the isTaken flags
 * marking which are in use. A texture is created the first time its slot is handed out and is then
 * reused on later loans. When every slot is taken, GetTexture returns null.
 */
using UnityEngine;

/*
Pool of textures to allow filling textures in Unity from native without checking in and out resources.
*/
public class Texture2DPool : MonoBehaviour {

	public int size = 3;
	public int width = 1024;
	public int height = 1024;
	public TextureFormat format = TextureFormat.BGRA32;

	public bool useMipmaps = false;

	Texture2D[] pool;
	bool[] isTaken;

	public void Awake () {
		// Both arrays are sized once from size. Each loop below runs to that length.
		pool = new Texture2D[size];
		isTaken = new bool[size];
	}

	public Texture2D GetTexture () {
		for (int i = 0; i < size; i++) {
			if (isTaken [i] == false) {
				isTaken [i] = true;
				if (pool [i] == null) {
					pool [i] = new Texture2D (width, height, format, useMipmaps);
				}
				return pool [i];
			}
		}
		Debug.Log ("No texture available to get");
		return null;
	}

	public void ReleaseTexture (Texture2D toRelease) {
		for (int i = 0; i < size; i++) {
			// Matches by reference. A texture from elsewhere is only logged and changes nothing.
			if (pool [i] == toRelease) {
				isTaken [i] = false;
				return;
			}
		}
		Debug.Log ("Supplied texture is not in the pool");
	}

	public void DestroyTextures () {
		for (int i = 0; i < size; i++) {
			Destroy (pool [i]);
			isTaken [i] = false;
		}
	}
}
