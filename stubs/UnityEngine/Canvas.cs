// Stand-in for the Unity engine's Canvas and CanvasGroup (UnityEngine): they hold what is set; nothing
// is laid out or drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
