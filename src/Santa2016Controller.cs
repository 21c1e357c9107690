/*
 * Handles a figure's animation events, where each sound plays SfxClips[i] on audio layer i for
 * indices 0 to 6. Making the figure visible also starts the first two snow effects and clips 0 and
 * 2; the snow keys are registered at Awake. Stop and reset hide the figure by clearing
 * MinifigVisible and the Animator's Visible flag.
 */
using UnityEngine;

public class Santa2016Controller : MinifigController
{
	public string[] SfxClips;
	public string[] SnowEffects;

	public void Awake()
	{
		foreach (string effect in this.SnowEffects)
		{
			particleController.AddParticleKey(effect);
		}
	}

	public void AnimEvent_SetVisible()
	{
		GetComponent<Animator>().SetBool("Visible", true);
		this.MinifigVisible = true;
		this.SetRenderersEnabled(true);

		// Needs at least two entries in SnowEffects and three in SfxClips.
		particleController.Play(SnowEffects[0]);
		particleController.Play(SnowEffects[1]);

		audioController.PlayClipOnLayer(0, SfxClips[0]);
		audioController.PlayClipOnLayer(2, SfxClips[2]);
	}

	public void AnimEvent_PlayWaveClip()
	{
		audioController.PlayClipOnLayer(6, SfxClips[6]);
	}

	public void AnimEvent_PlayMovement2Clip()
	{
		audioController.PlayClipOnLayer(3, SfxClips[3]);
	}

	public void AnimEvent_PlaySnowballClip()
	{
		audioController.PlayClipOnLayer(5, SfxClips[5]);
	}

	public void AnimEvent_PlayLaughClip()
	{
		audioController.PlayClipOnLayer(1, SfxClips[1]);
	}

	public void AnimEvent_PlaySleeveClip()
	{
		audioController.PlayClipOnLayer(4, SfxClips[4]);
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
