/*
 * Animation-event handlers that play the enter and idle sounds on audio layer 0 through the
 * inherited audio controller.
 */
using UnityEngine;

public class BasicMinifigController : MinifigController
{
	private const int soundLayer = 0;

	private string enterKey = "enter";
	private string idleKey = "idle";

	public void AnimEvent_PlayEnterSound()
	{
		this.audioController.PlayClipOnLayer(soundLayer, this.enterKey);
	}

	public void AnimEvent_PlayIdleSound()
	{
		this.audioController.PlayClipOnLayer(soundLayer, this.idleKey);
	}

}
