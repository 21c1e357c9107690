/*
 * Plays footstep, clap, whisper and song sounds from animation events on three audio layers, with
 * whisper and song sharing layer 2. Footsteps and claps each step through their clip arrays one
 * per event. The animation can move either index, and stop or reset return both to 0.
 */
using UnityEngine;

public class FriendsController : MinifigController
{

	private const int footstepsLayer = 0;
	private const int clapLayer = 1;
	private const int songLayer = 2;

	public string songClip;
	public string whisperClip;

	public string[] footstepClips;
	public string[] clapClips;

	private int footstepIndex;
	private int clapIndex;

	public void AnimEvent_PlayFootstepSound()
	{
		// Plays the clip at the current index, then moves to the next one.
		audioController.PlayClipOnLayer(footstepsLayer, footstepClips[footstepIndex]);
		footstepIndex++;
	}

	public void AnimEvent_PlayClapSound()
	{
		audioController.PlayClipOnLayer(clapLayer, clapClips[clapIndex]);
		clapIndex++;
	}

	public void AnimEvent_PlayWhisperSound()
	{
		audioController.PlayClipOnLayer(songLayer, whisperClip);
	}

	public void AnimEvent_PlaySong()
	{
		audioController.PlayClipOnLayer(songLayer, songClip);
	}

	public void AnimEvent_SetFootstepIndex(int index)
	{
		this.footstepIndex = index;
	}

	public void AnimEvent_SetClapIndex(int index)
	{
		this.clapIndex = index;
	}

	public override void StopAnimations()
	{
		base.StopAnimations();
		this.footstepIndex = 0;
		this.clapIndex = 0;
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();
		this.footstepIndex = 0;
		this.clapIndex = 0;
	}

}
