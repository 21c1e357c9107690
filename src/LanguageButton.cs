using UnityEngine;

/// <summary>
/// One button of the language list; its selected look is a child object shown while selected.
/// </summary>
public class LanguageButton : MonoBehaviour
{
	public GameObject selectedIndicator;

	public void BeSelected(bool selected)
	{
		if (this.selectedIndicator != null)
			this.selectedIndicator.SetActive(selected);
	}
}
