// Stand-in for Unity's UI package (UnityEngine.UI): Graphic (colour), Image and AspectRatioFitter.
// They hold what is set; nothing is laid out or drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic { }

	public class AspectRatioFitter : MonoBehaviour
	{
		public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

		public AspectMode aspectMode = AspectMode.None;
		public float aspectRatio = 1f;
	}
}
