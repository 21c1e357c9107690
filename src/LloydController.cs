/*
 * Plays intro effects and indexed sound effects from animation events, with each call choosing its
 * audio layer, and can fire the Animator's DoTakePicture trigger.
 */
using UnityEngine;

public class LloydController : MinifigController 
{
	public string[] IntroEffects;
	public string[] SfxClips;

	public void PlaySFXClip(int id, int sourceId)
	{
		audioController.PlayClipOnLayer(sourceId, SfxClips[id]);
	}

	public void AnimEvent_SetVisible()
	{
		GetComponent<Animator>().SetBool("Visible", true);
		this.MinifigVisible = true;
		this.SetRenderersEnabled(true);
		Debug.Log("SetVisible");
	}

	public void AnimEvent_PlayIntro()
	{
		this.PlaySFXClip(0, 0);

		foreach (string effect in IntroEffects)
		{
			particleController.Play(effect);
		}
	}

	public void AnimEvent_PlayEnter()
	{
		this.PlaySFXClip(2, 0);
	}

	public void AnimEvent_PlayWave()
	{
		this.PlaySFXClip(3, 0);
	}

	public void AnimEvent_PlayPose1(int idx)
	{
		// Pose 1 variants use SfxClips[4 + idx] and alternate layers: even idx plays on layer 0
		// and odd idx on layer 1. For example, idx 3 plays SfxClips[7] on layer 1.
		this.PlaySFXClip(4 + idx, (idx % 2 == 0) ? 0 : 1);
	}

	public void AnimEvent_PlayPose2()
	{
		this.PlaySFXClip(8, 0);
	}

	public void AnimEvt_DoTakePicture()
	{
		GetComponent<Animator>().SetTrigger("DoTakePicture");
	}

	public override void StopAnimations()
	{
		base.StopAnimations();
		// Clearing MinifigVisible makes the next resume hide the renderers until
		// AnimEvent_SetVisible runs again.
		this.MinifigVisible = false;
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();
		this.MinifigVisible = false;
	}
}
