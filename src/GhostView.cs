using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades its Image in or out over FadeTime. Fading in activates this object first; a finished fade
/// out deactivates it, so an inactive ghost is a hidden one.
/// </summary>
public class GhostView : MonoBehaviour
{
	public float FadeTime = 0.5f;

	private Image image;
	private bool fading;
	private float targetAlpha;

	public void TriggerFadeIn()
	{
		bool wasHidden = !this.gameObject.activeSelf;
		this.gameObject.SetActive(true);
		this.StartFade(1f);
		if (wasHidden)
		{
			// A hidden ghost starts from clear.
			Color color = this.image.color;
			color.a = 0f;
			this.image.color = color;
		}
	}

	public void TriggerFadeOut()
	{
		// Already hidden: nothing to fade.
		if (this.gameObject.activeInHierarchy)
			this.StartFade(0f);
	}

	private void StartFade(float alpha)
	{
		if (this.image == null)
			this.image = this.GetComponent<Image>();
		this.targetAlpha = alpha;
		this.fading = true;
	}

	void Update()
	{
		if (!this.fading)
			return;

		Color color = this.image.color;
		float step = this.FadeTime > 0f ? Time.deltaTime / this.FadeTime : 1f;
		if (Mathf.Abs(this.targetAlpha - color.a) <= step)
		{
			color.a = this.targetAlpha;
			this.fading = false;
		}
		else
		{
			color.a += color.a < this.targetAlpha ? step : -step;
		}
		this.image.color = color;

		if (!this.fading && this.targetAlpha == 0f)
			this.gameObject.SetActive(false);
	}
}
