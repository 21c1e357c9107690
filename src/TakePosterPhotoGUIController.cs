/*
 * Adds play/pause controls for the tracked scene's animations, a start countdown, and a
 * photo/video toggle with recording on top of the base photo GUI. Buttons, timers and the toggle
 * are shown or hidden as tracking is found or lost, and every decision about the photo button and
 * animations goes through GetController. TransitionOn subscribes to the master controller's pause
 * event and TransitionOff unsubscribes. A pause stops any recording and then hides the controls
 * the same way lost tracking does.
 */
using UnityEngine;
using Vuforia;

public class TakePosterPhotoGUIController : TakePhotoGUIController 
{
	public CameraVideoToggleView videoToggle;
	public GameObject PauseButton;
	public GameObject PlayButton;
	public ARVideoTimer videoTimer;

	private ScanningOutlineController _outlineController;
	
	/// <summary>
	/// Looks up ScanningOutlineController on this GameObject and caches it, so later reads skip
	/// GetComponent; it looks again only while the cached value is null.
	/// </summary>
	public ScanningOutlineController outlineController
	{
		get
		{
			if (_outlineController == null)
			{
				_outlineController = gameObject.GetComponent<ScanningOutlineController>();
			}

			return _outlineController;
		}

	}

	#region Super Overrides

	/// <summary>
	/// The base call refreshes the gallery image count first. The play/pause pair is then shown
	/// only if the controller allows the photo button, and the countdown's character is cleared.
	/// </summary>
	public override void TransitionOn()
	{
		base.TransitionOn();

		if (GetController().ShouldShowPhotoButton())
		{
			DisplayPauseButton(true);
		}
		else
		{
			HideBothButtons();
		}

		// TransitionOff removes this handler, so on and off calls must alternate; two TransitionOn
		// calls in a row would run the handler twice per pause.
		MySingleton<MasterController>.instance.Evt_OnApplicationPaused += HandleEvt_ApplicationPaused;

		countdownTimer.character = null;
	}
	
	public override void TransitionOff(bool reversed) 
	{
		base.TransitionOff(reversed);

		// Stops any running recording and brings back the photo/record button and the toggle,
		// since StopRecording defaults to showing them.
		StopRecording();

		MySingleton<MasterController>.instance.Evt_OnApplicationPaused -= HandleEvt_ApplicationPaused;
	}

	#endregion

	#region Virtual Interface

	public override void AfterAnimateOff()
	{
		base.AfterAnimateOff();

		// The character selection hooks are empty here and are meant for subclasses to fill in.
		UnloadCharacterSelection();
	}

	public virtual void LoadCharacterSelection()
	{
	}
	public virtual void UnloadCharacterSelection()
	{
	}
	public virtual void OpenCharacterSelection(ARCharacter characterToScrollTo = null)
	{
	}
	public virtual void CloseCharacterSelection()
	{
	}
	
	public virtual void OnTrackingFound()
	{
		if (GetController().ShouldShowPhotoButton())
		{
			DisplayPauseButton(true);

			// While a recording is still running when tracking returns, the timer comes back and
			// the toggle stays disabled so the mode can't change mid-recording.
			if (Service<VideoService>.I.currentlyRecording && videoToggle != null)
			{
				// resume timer animation, hide toggle
				ShowTimer();
				videoToggle.SetEnabled(false);
			}
			else
			{
				// Reset to photo mode
				videoToggle.SetEnabled(true);
			}
		}
	}

	public virtual void OnTrackingLost()
	{
		HideBothButtons();

		HideTimer();

		if (videoToggle != null)
		{
			videoToggle.SetEnabled(false);
		}
	}

	#endregion

	#region Camera Mode Controls

	public virtual void PlayButtonPressed()
	{
		// Starts the countdown with TimerFinished as its callback. This must come before
		// ShowCountdown, which only animates the countdown in when seconds is above zero.
		this.countdownTimer.StartTimer(3, TimerFinished, 0.35f);
		// play sound for button tap
		Service<AudioService>.I.PlayButtonClick();
		// start count down
		ShowCountdown();
		// bring toggle back
		videoToggle.SetEnabled(true);
		videoToggle.SetCameraSelected();

		// show timer or photo button
		ShowToggledButton();

		// Show pause button
		DisplayPauseButton(true);
	}

	public virtual void TimerFinished()
	{
		HideCountdown();
	}

	protected void ShowTimer()
	{
		// setup timer so it animates when it comes on
		if (videoTimer != null)
		{
			videoTimer.GetComponent<Animator>().SetBool("TimerShouldShow", true);
		}
	}
	protected void HideTimer()
	{
		if (videoTimer != null)
		{
			videoTimer.GetComponent<Animator>().SetBool("TimerShouldShow", false);
		}
	}
	
	protected void ShowCountdown()
	{
		if (countdownTimer != null && countdownTimer.seconds > 0)
		{
			countdownTimer.GetComponent<Animator>().SetBool("TimerShouldShow", true);
		}
	}

	protected void HideCountdown()
	{
		if (countdownTimer != null)
		{
			countdownTimer.GetComponent<Animator>().SetBool("TimerShouldShow", false);
		}
	}
	
	/// <summary>
	/// The pause and play buttons are mutually exclusive: true shows pause and hides play, and
	/// false does the reverse.
	/// </summary>
	protected void DisplayPauseButton(bool yesNo)
	{
		if (PauseButton != null)
		{
			PauseButton.SetActive(yesNo);
			PlayButton.SetActive(!yesNo);
		}
	}

	public void HideBothButtons()
	{
		if (PauseButton != null)
		{
			PauseButton.SetActive(false);
			PlayButton.SetActive(false);
		}
	}

	public void PressedPause()
	{
		DisplayPauseButton(false);
		// Pause freezes the controller's animations and the countdown together, and PressedPlay
		// resumes both in the same order.
		GetController().PauseAnimations();
		this.countdownTimer.PauseTimer();
	}
	
	public void PressedPlay()
	{
		DisplayPauseButton(true);

		GetController().ResumeAnimations();
		this.countdownTimer.ResumeTimer();
	}

	#endregion

	#region Video Recording Controls

	public void StartRecording()
	{
		Service<AudioService>.I.PlayButtonClick();
		
		// The check is passed 125829120 (120 × 1024 × 1024); when it returns false, recording
		// never starts and a RecordingError popup is shown instead.
		if (NativeDownload.IsSpaceAvailable(125829120))
		{
			Service<VideoService>.I.StartRecording();

			// switch icons immediately
			outlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.STOP_RECORD);
			
			// hide toggle while recording
			videoToggle.SetEnabled(false);
			
			// show timer
			videoTimer.StartTimer(0.25f);
			ShowTimer();
		}
		else
		{
			MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.RecordingError);
		}
	}

	public void BtnEvent_StopRecording()
	{
		this.StopRecording(true);
	}

	/// <summary>
	/// Stops only a recording that is running, but always resets the button, the toggle and the
	/// timer. showButton false leaves the toggle disabled.
	/// </summary>
	public void StopRecording(bool showButton = true)
	{
		// if we're recording, then stop
		if (Service<VideoService>.I.currentlyRecording) 
		{
			// reset timer
			videoTimer.StopTimer();

			// stop recording
			Service<VideoService>.I.StopRecording();
		}

		if (showButton)
		{
			// show toggled button
			ShowToggledButton();
			
			// show toggle
			videoToggle.SetEnabled(true);
		}
		else
		{
			// show toggle
			videoToggle.SetEnabled(false);
		}

		// hide timer
		HideTimer();
	}

	public void ShowToggledButton()
	{
		// A null toggle falls through to the record button rather than the photo button.
		if (videoToggle != null && videoToggle.IsCameraSelected())
		{
			outlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.PHOTO);
		}
		else
		{
			outlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.RECORD);
		}
	}

	public void ToggleToCamera()
	{
		outlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.PHOTO);
		videoToggle.SetCameraSelected();
	}

	public void ToggleToVideo()
	{
		outlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.RECORD);
		videoToggle.SetVideoSelected();
	}

	#endregion

	/// <summary>
	/// Virtual so that a subclass can return a different controller for the button and animation
	/// calls in this class.
	/// </summary>
	public virtual ARPhotoController GetController()
	{
		return MySingleton<MasterController>.instance.arPhotoController;
	}

	private void HandleEvt_ApplicationPaused(bool paused)
	{
		// Only a pause (true) acts here; resuming does nothing, and the controls come back through
		// OnTrackingFound.
		if (paused)
		{
			StopRecording(true);
			OnTrackingLost();
		}
	}
}
