/*
 * Hides objectToToggle every time this component is enabled, and offers public methods to show or
 * hide it again.
 */
using UnityEngine;

public class ToggleGameObjectFromAnimation : MonoBehaviour
{
	public GameObject objectToToggle;

    void OnEnable()
	{
		HideObject();
   	}

	public void HideObject()
	{
		objectToToggle.SetActive(false);
	}

	public void ShowObject()
	{
		objectToToggle.SetActive(true);
	}
}
