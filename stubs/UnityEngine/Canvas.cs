// Stand-in for the Unity engine's CanvasGroup (UnityEngine): it holds its alpha; nothing is drawn.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
