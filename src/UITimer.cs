/*
 * Shows the countdown value on a label. It plays changeClip when the count starts and on each
 * tick, and finishClip at zero, except while VideoService reports a recording in progress.
 */
using UnityEngine;

public class UITimer : ARTimer
{
	public UILabel label;

	public AudioClip changeClip;
	public AudioClip finishClip;

	protected override void OnTimerFinished ()
	{
		label.text = "0";
		
		if(!Service<VideoService>.I.currentlyRecording)
		Service<AudioService>.I.PlayOneShot(finishClip);
	}
	
	protected override void OnTimerStart()
	{
		if(!Service<VideoService>.I.currentlyRecording)
		Service<AudioService>.I.PlayOneShot(changeClip);
	}

	/// <summary>
	/// Shows the starting value without a sound, before the delay ends.
	/// </summary>
	protected override void OnTimerAppear (int value)
	{
		label.text = value.ToString ();
	}
	
	protected override void OnTimerChanged (int value)
	{
		label.text = value.ToString ();
		
		if(!Service<VideoService>.I.currentlyRecording)
		Service<AudioService>.I.PlayOneShot(changeClip);
	}
}
