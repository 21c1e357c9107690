using UnityEngine;

/// <summary>
/// Gallery screen. It remembers which state to return to and hides or clears the media gallery when
/// leaving.
/// </summary>
public class GalleryGUIController : GUIModuleBaseController {
	
	public GameObject otherHeader;	// if another screenscontroller has it's own instance of the header
	public GameObject otherFooter;	// if another screenscontroller has it's own instance of the footer
	
	public GameObject movieCurtain;

	/// <summary>
	/// Holds its default enum value until TransitionOn first records a state.
	/// </summary>
	private AppState GoBackTo;


	public override void TransitionOn()
	{	
		Debug.Log("Gallery transitioning On");
		
		// Read before base.TransitionOn, which also consults previousState. If the gallery was
		// reached from Instructions, GoBackTo keeps its earlier value, so Back skips the
		// instructions screen.
		if (MySingleton<MasterController>.instance.previousState != AppState.Instructions)
			GoBackTo = MySingleton<MasterController>.instance.previousState;	// if coming back from Instructions, skip it, and go back to calc or AR
		
		base.TransitionOn();
		
		movieCurtain.SetActive(true);
		
		MySingleton<GUIController>.instance.mediaGallery.LoadGallery();
	}

	public override void TransitionOff()
	{		
		// The media cleanup runs before the base slide-out, so the images are gone before the
		// panel moves.
		movieCurtain.SetActive(false);
		
		// turn off the UI buttons & delete the images on our way out
		MySingleton<GUIController>.instance.mediaGallery.DeleteImagesAndTurnOff();
		MySingleton<GUIController>.instance.mediaGallery.TransitionOffFullScreen();
		
		base.TransitionOff();
	}
	
	public override void TransitionOnFromUnderneath()
	{
		base.TransitionOnFromUnderneath();
		
		// transition offset header & footer, if they exist
		if (otherHeader != null)
			otherHeader.transform.localPosition = Vector3.zero;
		if (otherFooter != null)
			otherFooter.transform.localPosition = Vector3.zero;
	}
	
	public override void TransitionOffToUnderneath()
	{
		base.TransitionOffToUnderneath();
		
		// transition offset header & footer, if they exist
		if (otherHeader != null && otherHeader.activeInHierarchy) {
			otherHeader.transform.localPosition = new Vector3(0.0f, 0, otherHeader.transform.localPosition.z);
			AnimateY(otherHeader, Screen.height / 4f, 0f);
		}
		if (otherFooter != null && otherFooter.activeInHierarchy) {
			otherFooter.transform.localPosition = new Vector3(0.0f, 0, otherFooter.transform.localPosition.z);
			AnimateY(otherFooter, -Screen.height / 4f, 0f);
		}
	}
		
	public override void ResetHeaderFooterPositions()
	{
		base.ResetHeaderFooterPositions();
		
		// The extra bars rest at Y 0, unlike the base header and footer, which rest at their
		// stored heights.
		if (otherHeader != null)
			otherHeader.transform.localPosition = new Vector3(0.0f, 0, otherHeader.transform.localPosition.z);
		if (otherFooter != null)
			otherFooter.transform.localPosition = new Vector3(0.0f, 0, otherFooter.transform.localPosition.z);  	
	}

	public void BackBtnPressed()
	{
		MySingleton<MasterController>.instance.ChangeState(GoBackTo);	// go back
	}
	
	/// <summary>
	/// Only ARPhoto or NonARPhoto as the previous state returns straight to that camera mode.
	/// Anything else, including Instructions, leads to the camera mode picker.
	/// </summary>
	public void PhotoBtnPressed()
	{
		// goto the ARPhotoBooth if AR, or NonAR if not
		if (MySingleton<MasterController>.instance.previousState == AppState.ARPhoto)
		{
			MySingleton<MasterController>.instance.ChangeState(AppState.ARPhoto);	// go back
		}
		else if (MySingleton<MasterController>.instance.previousState == AppState.NonARPhoto)
		{
			MySingleton<MasterController>.instance.ChangeState(AppState.NonARPhoto);	// go back
		}
		else
			MySingleton<MasterController>.instance.ChangeState(AppState.PickCameraMode);
	}
}
