/*
 * Handles animation events for a figure that fades in and out of a ghost look. Update moves the
 * shared ColeRenderer's GhostPower toward 1 while IsAGhost is set and toward 0 otherwise, clamped
 * to 0..1. Sounds come from SfxClips on layer 0 and MovementClips on layer 1, and intro particle
 * effects are registered at Awake. Stop and reset clear the ghost state, hide the figure and clear
 * the Animator's Visible flag.
 */
using UnityEngine;

public class ColeController : MinifigController
{
	private const int SFXSourceIdx = 0;
	private const int MovementSourceIdx = 1;

	public string[] IntroEffects;

	public string[] MovementClips;
	public string[] SfxClips;

	public bool IsAGhost = false;
	public float GhostTransitionTime = 0.75f;

	public void Awake()
	{
		foreach (string key in IntroEffects)
		{
			particleController.AddParticleKey(key);
		}
	}

	public void Update()
	{
		if (this.IsAGhost)
		{
			// Each frame adds deltaTime / GhostTransitionTime, so at the default 0.75 a full fade
			// from 0 to 1 takes 0.75 s.
			Service<ColeRenderer>.I.GhostPower += Time.deltaTime / this.GhostTransitionTime;
		}
		else
		{
			Service<ColeRenderer>.I.GhostPower -= Time.deltaTime / this.GhostTransitionTime;
		}

		Service<ColeRenderer>.I.GhostPower = Mathf.Clamp01(Service<ColeRenderer>.I.GhostPower);
	}

	public void PlayMovementClip(int id)
	{
		audioController.PlayClipOnLayer(MovementSourceIdx, MovementClips[id]);
	}

	public void PlaySFXClip(int id)
	{
		audioController.PlayClipOnLayer(SFXSourceIdx, SfxClips[id]);
	}

	public void AnimEvent_PlayIntro()
	{
		this.PlaySFXClip(0);

		foreach (string effect in IntroEffects)
		{
			particleController.Play(effect);
		}
	}

	public void AnimEvent_EnableGhost()
	{
		IsAGhost = true;
	}

	public void AnimEvent_DisableGhost()
	{
		IsAGhost = false;
	}

	public override void StopAnimations()
	{
		base.StopAnimations();
		IsAGhost = false;
		this.MinifigVisible = false;
		// GhostPower is set straight to 0 rather than faded, so the figure is not left partly
		// ghosted.
		Service<ColeRenderer>.I.GhostPower = 0.0f;
		this.AnimEvent_SetInvisible();
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();
		IsAGhost = false;
		this.MinifigVisible = false;
		Service<ColeRenderer>.I.GhostPower = 0.0f;
		this.AnimEvent_SetInvisible();
	}

	public void AnimEvent_SetVisible()
	{
		GetComponent<Animator>().SetBool("Visible", true);
		this.MinifigVisible = true;
		this.SetRenderersEnabled(true);
	}

	public void AnimEvent_SetInvisible()
	{
		GetComponent<Animator>().SetBool("Visible", false);
	}
}
