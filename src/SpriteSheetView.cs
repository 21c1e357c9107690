using UnityEngine;

/// <summary>
/// Holds only a frame index.
/// </summary>
public class SpriteSheetView : MonoBehaviour
{
	/// <summary>
	/// The index of the spritesheet frame to show.
	/// </summary>
	public int frame;
}
