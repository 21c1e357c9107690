/*
 * Shows the countdown as minutes and two-digit seconds, taken from the seconds field. For example,
 * 75 shows as "1:15" and 5 as "0:05". The finish and start hooks do nothing.
 */
using UnityEngine;
using System;

public class UIVideoTimer : ARVideoTimer
{
	public UILabel label;
	
	protected override void OnTimerFinished ()
	{
		 
	}
	
	protected override void OnTimerStart()
	{
		
	}

	protected override void OnTimerAppear (int value)
	{
		SetLabelText(this.seconds);
	}
	
	protected override void OnTimerChanged (int value)
	{
		SetLabelText(this.seconds);
	}

	void SetLabelText(int seconds)
	{
		TimeSpan ts = new TimeSpan(0, 0, seconds);  
		label.text = string.Format("{0}:{1:00}",(int) ts.TotalMinutes, ts.Seconds);
	}
}
