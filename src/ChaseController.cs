/*
 * Plays sound effects from SfxClips on audio layer 0 in response to animation events, by fixed
 * index: 0 enter, 1 pose 2, 2 pose 2 to idle, 3 beckon, 4 pose 1.
 */
using UnityEngine;

public class ChaseController : MinifigController
{
	private const int SFXSourceIdx = 0;

	public string[] SfxClips;

	public void PlaySFXClip(int id)
	{
		audioController.PlayClipOnLayer(SFXSourceIdx, SfxClips[id]);
	}

	public void AnimEvent_SetVisible()
	{
		// Stop and reset clear MinifigVisible, so the next resume hides the renderers until this
		// event runs again.
		MinifigVisible = true;
		SetRenderersEnabled(true);
	}

	public void AnimEvent_StartEnterSFX()
	{
		PlaySFXClip(0);
		this.AnimEvent_SetVisible();
	}

	public void AnimEvent_StartPose2SFX()
	{
		PlaySFXClip(1);
	}

	public void AnimEvent_StartPose2ToIdleSFX()
	{
		PlaySFXClip(2);
	}

	public void AnimEvent_StartBeckonSFX()
	{
		PlaySFXClip(3);
	}

	public void AnimEvent_StartPose1SFX()
	{
		PlaySFXClip(4);
	}

	public override void StopAnimations()
	{
		base.StopAnimations();
		MinifigVisible = false;
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();
		MinifigVisible = false;
	}
}
