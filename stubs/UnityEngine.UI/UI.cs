// Stand-in for Unity's UI package (UnityEngine.UI): Image (colour) and AspectRatioFitter (ratio).
// They hold what is set; nothing is laid out or drawn.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class AspectRatioFitter : MonoBehaviour
	{
		public float aspectRatio = 1f;
	}
}
