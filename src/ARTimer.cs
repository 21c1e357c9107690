/*
 * Counts a whole number of seconds down in a coroutine and reports each stage through abstract
 * hooks that subclasses fill in. The order is: OnTimerAppear at once, OnTimerStart after the
 * delay, OnTimerChanged on each tick that stays above zero, OnTimerFinished on the tick that
 * reaches zero, and then the stored callback. PauseTimer and ResumeTimer only set a flag that the
 * coroutine polls.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class ARTimer : MonoBehaviour
{
	IEnumerator timerCo;
	Action onFinish;
	
	public int seconds;
	public ARCharacter character;
	public float secondsLength=1.5f;
	private bool paused = false;
	
	protected abstract void OnTimerFinished ();
	protected abstract void OnTimerChanged (int value);
	protected abstract void OnTimerAppear (int value);
	protected abstract void OnTimerStart ();
	

	public void StartTimer (int seconds, Action callbackOnFinish, float delay)
	{
		onFinish = callbackOnFinish;
		StartTimer (seconds, delay);
	}
	
	/// <summary>
	/// This overload leaves onFinish as an earlier call set it, so that callback also runs when
	/// this countdown ends.
	/// </summary>
	public void StartTimer (int seconds, float delay)
	{	
		// A restart stops the running countdown first, so two coroutines never decrement seconds
		// together.
		if (timerCo != null) {
			StopCoroutine (timerCo);
		}
		
		timerCo = Countdown (seconds, delay);
		StartCoroutine (timerCo);
		
		this.seconds = seconds;
		paused = false;
	}

	public bool ShouldShow ()
	{
		return seconds > 0;
	}

	public void StopTimer ()
	{
		StopCoroutine (timerCo);
		timerCo = null;
	}

	public void ResumeTimer ()
	{
	    paused = false;
	}

	public void PauseTimer ()
	{
		paused = true;
	}

	IEnumerator Countdown (int time, float delay)
	{
		seconds = time;
		
		OnTimerAppear (seconds);
		
		yield return new WaitForSeconds (delay);
		
		OnTimerStart ();
		
		// If seconds starts at zero, no tick hook runs and only the callback fires. With 3 and
		// secondsLength 1.5, the calls are Changed(2), Changed(1), then Finished, about 4.5
		// seconds after the delay.
		while (seconds > 0) 
		{
			while(paused)
			{
				yield return null;
			}	

			yield return new WaitForSeconds (secondsLength);
			 
			// Pausing during the wait does not lengthen it; it only holds the decrement until
			// ResumeTimer.
			while(paused)
			{
				yield return null;
			}	
			
			seconds--;
			
			if (seconds == 0) {
				OnTimerFinished ();
			} else {
				OnTimerChanged (seconds);
			}
		}

		if (onFinish != null) {
			onFinish ();
		}
		timerCo = null;
	}
}
