using UnityEngine;

/// <summary>
/// The fireman's visor dirt: an amount from 0 (clean) to 1 (dirty) written to dirtProperty of
/// visorMaterial, set at once or faded over a given time. The material arrives with the pack, so
/// until then the amount is only kept.
/// </summary>
public class FiremanAnimatedVisor : MonoBehaviour
{
	public Material visorMaterial;
	public string dirtProperty = "_DirtAmount";

	private float dirt;
	private float target;
	private float fadeSpeed;
	private bool paused;

	void Update()
	{
		if (this.paused || this.dirt == this.target)
		{
			return;
		}
		float step = this.fadeSpeed * Time.deltaTime;
		this.SetDirt(Mathf.Clamp(this.target, this.dirt - step, this.dirt + step));
	}

	public void AnimEvent_SplotchTexture()
	{
		this.target = 1.0f;
		this.SetDirt(1.0f);
	}

	public void AnimEvent_CleanTexture()
	{
		this.target = 0.0f;
		this.SetDirt(0.0f);
	}

	public void AnimEvent_FadeToDirty(float fadeTime)
	{
		this.FadeTo(1.0f, fadeTime);
	}

	public void AnimEvent_FadeToClean(float fadeTime)
	{
		this.FadeTo(0.0f, fadeTime);
	}

	public void Pause()
	{
		this.paused = true;
	}

	public void Resume()
	{
		this.paused = false;
	}

	/// <summary>
	/// Ends any fade and leaves the visor clean.
	/// </summary>
	public void Stop()
	{
		this.paused = false;
		this.AnimEvent_CleanTexture();
	}

	/// <summary>
	/// A fade covers the whole 0..1 range in fadeTime seconds; zero or less jumps there at once.
	/// </summary>
	private void FadeTo(float amount, float fadeTime)
	{
		this.target = amount;
		if (fadeTime <= 0.0f)
		{
			this.SetDirt(amount);
			return;
		}
		this.fadeSpeed = 1.0f / fadeTime;
	}

	private void SetDirt(float amount)
	{
		this.dirt = amount;
		if (this.visorMaterial != null)
		{
			this.visorMaterial.SetFloat(this.dirtProperty, amount);
		}
	}
}
