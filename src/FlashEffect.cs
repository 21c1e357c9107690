using UnityEngine;
using System.Collections;

/// <summary>
/// A camera flash: each time its object is enabled the widget shows at full alpha and fades out
/// over duration, then the object deactivates itself.
/// </summary>
public class FlashEffect : MonoBehaviour
{
	public float duration = 0.3f;

	void OnEnable()
	{
		this.StartCoroutine(this.Flash());
	}

	private IEnumerator Flash()
	{
		UIWidget widget = this.GetComponent<UIWidget>();
		for (float t = 0.0f; t < this.duration; t += Time.deltaTime)
		{
			if (widget != null)
			{
				widget.alpha = 1.0f - t / this.duration;
			}
			yield return null;
		}
		this.gameObject.SetActive(false);
	}
}
