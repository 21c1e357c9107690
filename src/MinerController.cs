/*
 * Handles a miner figure's animation events. Intro, drilling and lava particle effects are each
 * registered at Awake from their key arrays and played as a group. Sounds come from SfxClips on
 * layer 0 and MovementClips on layer 1, and a Visible flag is set on the Animator. Stop and reset
 * hide the figure by clearing MinifigVisible and that flag.
 */
using UnityEngine;

public class MinerController : MinifigController
{
	private const int SFXSourceIdx = 0;
	private const int MovementSourceIdx = 1;

	public string[] IntroEffects;

	public string[] DrillEffects;
	public string[] LavaEffects;

	public string[] MovementClips;
	public string[] SfxClips;

	public void Awake()
	{
		foreach (var key in IntroEffects)
		{
			particleController.AddParticleKey(key);
		}

		foreach (string key in DrillEffects)
		{
			particleController.AddParticleKey(key);
		}

		foreach (string key in LavaEffects)
		{
			particleController.AddParticleKey(key);
		}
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
		foreach (string effect in IntroEffects)
		{
			particleController.Play(effect);
		}
	}

	public void PlayDrillingEffect()
	{
		foreach (string effect in DrillEffects)
		{
			particleController.Play(effect);
		}
	}

	public void PlayLavaEffect()
	{
		foreach (string effect in LavaEffects)
		{
			particleController.Play(effect);
		}
	}

	public void AnimEvent_SetVisible()
	{
		// Sets the Animator's Visible parameter as well as the renderers. AnimEvent_SetInvisible
		// clears only the parameter and leaves the renderers to the resume logic.
		GetComponent<Animator>().SetBool("Visible", true);
		this.MinifigVisible = true;
		this.SetRenderersEnabled(true);
	}

	public void AnimEvent_SetInvisible()
	{
		GetComponent<Animator>().SetBool("Visible", false);
	}

	public override void StopAnimations()
	{
		base.StopAnimations();
		this.MinifigVisible = false;
		this.AnimEvent_SetInvisible();
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();
		this.MinifigVisible = false;
		this.AnimEvent_SetInvisible();
	}
}
