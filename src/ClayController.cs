/*
 * Drives an animated figure's sounds and particle effects from animation events. A sword effect
 * and a ground-hit effect are registered with the particle controller at Awake, a globlin clip
 * plays on layer 1, and a sequence of movement clips plays on layer 0. Each movement event plays
 * the next clip in movementClips, and stop or reset rewind the sequence to the start.
 */
using UnityEngine;

public class ClayController : MinifigController 
{
	private const int movementLayer = 0;
	private const int globlinLayer = 1;

	public string swordEffect;
	public string groundHitEffect;

	public string globlinClip;

	public string[] movementClips;
	private int currMovementIndex = 0;

	private float lastTimePlayedClip = 0.0f;

	public void Awake()
	{
		particleController.AddParticleKey(this.swordEffect);
		particleController.AddParticleKey(this.groundHitEffect);
	}

	public void AnimEvent_SetVisible()
	{
		this.MinifigVisible = true;
		this.SetRenderersEnabled(true);
	}

	public void AnimEvent_PlayMovementClip()
	{
		// Events less than 0.2 s after the last movement clip are dropped without advancing the
		// index. For example, events at 3.00 s and 3.15 s play only one clip.
		if (Time.timeSinceLevelLoad - this.lastTimePlayedClip < 0.2f)
			return;

		this.audioController.PlayClipOnLayer(movementLayer, this.movementClips[this.currMovementIndex]);
		this.currMovementIndex ++;
		this.lastTimePlayedClip = Time.timeSinceLevelLoad;
	}

	public void AnimEvent_PlayGloblinClip()
	{
		this.audioController.PlayClipOnLayer(globlinLayer, this.globlinClip);
	}

	public void AnimEvent_SetMovementIndex(int index)
	{
		// Lets an animation jump the movement sequence to a given clip.
		this.currMovementIndex = index;
	}

	public void AnimEvent_PlayGroundHitEffect()
	{
		this.particleController.Play(this.groundHitEffect);
	}

	public void AnimEvent_StartSwordEffect()
	{
		this.particleController.Play(this.swordEffect);
	}

	public void AnimEvent_StopSwordEffect()
	{
		this.particleController.StopEmit(this.swordEffect);
	}

	public override void StopAnimations()
	{
		base.StopAnimations();
		this.currMovementIndex = 0;
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();
		this.currMovementIndex = 0;
	}

}
