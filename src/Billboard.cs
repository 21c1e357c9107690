using UnityEngine;

/// <summary>
/// Keeps this object turned to the main camera: it takes the camera's rotation after everything
/// has moved.
/// </summary>
public class Billboard : MonoBehaviour
{
	void LateUpdate()
	{
		Camera cam = Camera.main;
		if (cam != null)
		{
			this.transform.rotation = cam.transform.rotation;
		}
	}
}
