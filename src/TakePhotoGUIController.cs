using System.Collections;
using Vuforia;

/// <summary>
/// Screen controller for taking photos over the AR view. Before each shot it hides its own chrome
/// and the AR anchor renderers, then shows them again, so that neither ends up in the captured
/// image.
/// </summary>
public class TakePhotoGUIController : GUIModuleBaseController {
	
	

	protected enum CameraOrientationType {PORTRAIT, LANDSCAPE};
	
	public FlashEffect flash;
	public UnityEngine.GameObject cameraButton;

	//these objects will be shown/hidden every time
	// out photo button is pressed
	public UnityEngine.GameObject[] hideableScreenOverlays;

	//these objects' renderers will be hidden every time
	// out photo button is pressed
	public UnityEngine.GameObject[] hideableARobjects;

	//this is the canvas group for the whole pick model AR gui scene
	public UnityEngine.CanvasGroup hideableCanvasGroup;
	
	/// <summary>
	/// Count of gallery images, read from the gallery on TransitionOn and raised locally per shot.
	/// It gates the 50-photo limit without rescanning the gallery each time.
	/// </summary>
	public int estimatedImageCount;

	//this animates the camera button to draw attention to photo taking
	// when the gui first appears
	public UnityEngine.Animator cameraButtonPulseAnimator;

	//this will allow the user to start and hopefully capture the game
	public ARTimer countdownTimer;
	
	protected CameraOrientationType _cameraOrientation;

	
	public override void TransitionOn() {
		base.TransitionOn();
		
		//find our estimated image count and save it
		MySingleton<GUIController>.instance.mediaGallery.UpdateImageCount();
		// The gallery count is refreshed first so that the estimate starts from the real number of
		// saved images.
		this.estimatedImageCount = MySingleton<GUIController>.instance.mediaGallery.imageCountInGallery;
	}
	
	public override void TransitionOff() 
	{
		base.TransitionOff();
		
		//if we just viewed for the first time and it is time
		// to prompt for rating, do it
		if(estimatedImageCount > 0 
		   && UnityEngine.PlayerPrefs.GetInt("sawRatingPrompt", 0) < 1 
		   && !MySingleton<MasterController>.instance.samsungBuild
		   )
		{
			MySingleton<GUIController>.instance.popupGUIControler
				.DisplayPopup(PopupGUIController.PopupType.RateApp);
		}
	}

	
	//our extended class will handle the gallery button behavior
	public override void GalleryBtnPressed()
	{
		MySingleton<MasterController>.instance.ChangeState(AppState.Gallery);
	}

	
	
	//used by our Takephoto button, simply calls our photo coroutine
	public virtual void TakePhoto() 
	{
		// Fifty is the gallery cap. The count is raised when the coroutine starts, not when the
		// photo saves, so rapid taps cannot run past the cap.
		if(this.estimatedImageCount < 50)
		{
			StartCoroutine("TakePhotoCoroutine");
			++this.estimatedImageCount;
		}
		else
		{
			MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.GalleryFullError);
		}
	}
	
	//not used, we used to show this on touch, but now we move right
	// into photo taking automatically because our first instructional
	// and video behaviors work so well with the initial Vuforia tap to
	// focus.
	public void TappedToFocus() 
	{
		// TRIGGERAUTO runs a single autofocus pass. A false return means the device does not
		// support that mode.
		if (!CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO)) {
            UnityEngine.Debug.Log("Failed to set focus mode (unsupported mode).");
        }
	}
	
	//will show or hide our whole scene, works at the level
	// of our anchor points renderers instead of hiding
	// the actual objects. This allows triggers, etc.
	// to continuing working while being undetectable
	// on camera.
	public virtual void ShowScreenOverlays(bool yesNo)
	{
		//now iterate through our arrays and hide our special objects
		foreach(UnityEngine.GameObject hideObject in this.hideableScreenOverlays)
		{
			// Passing true also collects widgets on inactive children, so overlays that are
			// switched off still get their state set.
			var widgets = hideObject.GetComponentsInChildren<UIWidget>(true);
			foreach(UIWidget widget in widgets)
			{
				widget.enabled = yesNo;
			}
		}
		
		//now iterate through our array of anchor objects that will show (when false)
		//or hide (when true) when we take a picture
		foreach(UnityEngine.GameObject photoHideObject in this.hideableARobjects)
		{
			// Only renderers are toggled, so colliders and scripts keep running while the objects
			// are invisible to the camera.
			var arRenderers = photoHideObject.GetComponentsInChildren<UnityEngine.Renderer>(true);
			foreach(UnityEngine.Renderer photoRenderer in arRenderers)
			{
				photoRenderer.enabled = yesNo;
			}
		}
		
		//finally, to be safe, show / hide our canvas group, for anything else
		//that might already be there
		if(this.hideableCanvasGroup != null)
		{
			// The alpha is set only when a canvas group is assigned, which makes the field
			// optional.
			this.hideableCanvasGroup.alpha = yesNo ? 1 : 0;
		}
	}
	
	public void PulseCameraButton()
	{
	}
	
	/// <summary>
	/// Order matters here. Chrome is hidden, the end of the frame is awaited so the hidden state is
	/// rendered, and only then is the photo taken. Waiting for another frame end before restoring
	/// keeps the chrome out of the capture.
	/// </summary>
	private IEnumerator TakePhotoCoroutine()
	{
		//make sound
		MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.TakePhoto, true);
		
		//hide camera button
		this.cameraButton.SetActive(false);
		// The collider is disabled too, so the button cannot be tapped again during the capture.
		if(this.cameraButton.GetComponent<UnityEngine.Collider>() != null)
		{
			this.cameraButton.GetComponent<UnityEngine.Collider>().enabled = false;
		}
		
		//hide our UI chrome and controls
		this.ShowScreenOverlays(false);
		
		//hide menu
		this.flash.gameObject.SetActive(false);
		
		//wait for end of frame
		yield return new UnityEngine.WaitForEndOfFrame();
		
		//actually take photo
		MySingleton<MasterController>.instance.cameraController.TakePhoto("ARPhoto", (this._cameraOrientation == CameraOrientationType.PORTRAIT ? true : false), this.flash);
		
		//wait for end of frame
		yield return new UnityEngine.WaitForEndOfFrame();
		
		//show our UI chrome and controls
		this.ShowScreenOverlays(true);
		
		//show menu
		this.flash.gameObject.SetActive(true);
		
		//show camera button
		if(this.cameraButton.GetComponent<UnityEngine.Collider>() != null)
		{
			// The collider is re-enabled before the button is reactivated, mirroring the order
			// used when hiding it.
			this.cameraButton.GetComponent<UnityEngine.Collider>().enabled = true;
		}
		this.cameraButton.SetActive(true);
	}
	
}
