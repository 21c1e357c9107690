/*
 * Drives the AR photo screen. It adds a character picker to the poster-photo GUI: a ScrollView of
 * minifigs that an Animator bool shows and hides. It also ties a countdown to the selected
 * character. Every call into game logic goes through GetController, which returns the wish
 * controller in Santa mode and the AR photo controller otherwise. PlayButtonPressed records which
 * character owns the countdown, so losing tracking pauses it and finding tracking resumes it only
 * for that character. Going to the gallery closes the picker, unloads every selectable character
 * and frees unused assets before the base handler runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PowerUI;

public class ARPhotoGUIController : TakePosterPhotoGUIController {
	public ScrollView scroller;
	public Animator selectorAnim;

	public void TransitionOn(){
		base.TransitionOn();
		// The scanner outline shows only while the AR photo controller reports that it is not
		// tracking.
		outlineController.ShowScanner(!MySingleton<MasterController>.instance.arPhotoController.isTracking, 0.001f);
	}

	public void TransitionOff(){
		base.TransitionOff();
		// The rate-app popup appears only when at least one image was estimated, the
		// sawRatingPrompt preference is still below 1 and this is not a samsungBuild.
		if (estimatedImageCount > 0 && PlayerPrefs.GetInt("sawRatingPrompt", 0) < 1 && !MySingleton<MasterController>.instance.samsungBuild) {
			MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.RateApp);
		}
		MySingleton<MasterController>.instance.copyrightController.Show(false);
	}

	private void Update() {
		// Each frame the select button is enabled only while the centred minifig is downloaded.
		// With nothing selected it is disabled, and a selected object without a SelectableMinifig
		// leaves it as it was.
		ButtonCrossFade fader = outlineController.selectButton.GetComponent<ButtonCrossFade>();
		if (scroller.selected != null) {
			SelectableMinifig selected = scroller.selected.GetComponent<SelectableMinifig>();
			if (selected != null) fader.Enabled = selected.isDownloaded;
		} else {
			fader.Enabled = false;
		}
	}

	public override void GalleryBtnPressed() {
		// Runs as a coroutine so the picker can close before its assets are unloaded.
		StartCoroutine(UnloadCharacterForGallery());
	}

	IEnumerator UnloadCharacterForGallery() {
		if (selectorAnim.GetBool("ShowCharacterSelect")) {
			CloseCharacterSelection();
			// The picker's close gets half a second before its characters are unloaded.
			yield return new WaitForSeconds(0.5f);
		}
		UnloadCharacterSelection();
		// Runs after every selectable character is unloaded, so assets they held can be released
		// before the gallery opens.
		Resources.UnloadUnusedAssets();
		base.GalleryBtnPressed();
	}

	public override void TakePhoto() {
		GetController().LogPhotoEvent();
		base.TakePhoto();
	}

	public override void OnTrackingFound() {
		base.OnTrackingFound();
		// Resumes only a countdown whose character is non-null, is still the selected one and does
		// not need its animation reset; otherwise the timer stays paused.
		if (countdownTimer.character == GetController().selectedCharacter && countdownTimer.character != null && !countdownTimer.character.needsToResetAnimation) {
			ShowCountdown();
			countdownTimer.ResumeTimer();
		}

		outlineController.HandleTrackingFound(null);
	}

	public override void OnTrackingLost() {
		base.OnTrackingLost();
		HideCountdown();
		countdownTimer.PauseTimer();
		HideBothButtons();
		outlineController.HandleTrgTrackingLost(null);
		CloseCharacterSelection();
	}

	public override void PlayButtonPressed() {
		base.PlayButtonPressed();
		GetController().NotifySelectedTimerStarted();
		// Remembered so OnTrackingFound can check whether a paused countdown still belongs to the
		// current selection.
		countdownTimer.character = GetController().selectedCharacter;
	}

	public override void TimerFinished () {
		base.TimerFinished ();
		GetController ().StartPosesOnSelected ();
	}

	public override void LoadCharacterSelection() {
		List<ARCharacter> characters = GetController().characters;
		foreach (ARCharacter character in characters) {
			character.LoadSelectableCharacter();
		}
	}

	public override void UnloadCharacterSelection() {
		List<ARCharacter> characters = GetController().characters;
		foreach (ARCharacter character in characters) {
			character.UnloadSelectableCharacter();
		}
		scroller.GetComponent<Texture2DPool>().DestroyTextures();
	}

	public override void OpenCharacterSelection(ARCharacter characterToScrollTo = null) {
		scroller.gameObject.SetActive(true);
		SetCharacterShownBool(true);
		HideBothButtons();
		StopRecording(true);
		videoToggle.SetEnabled(false);
		outlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.SELECT);
		if (characterToScrollTo != null) {
			// Negating the asset's local x scrolls the view so that asset sits at the scroller's
			// origin.
			scroller.SetX(-characterToScrollTo.scrollAsset.transform.localPosition.x);
		}
	}

	public override void CloseCharacterSelection() {
		SetCharacterShownBool(false);
		outlineController.ShowCenterButton(false, 0.25f, ScanningOutlineController.ButtonType.SELECT);
	}

	private void SetCharacterShownBool(bool yesno) {
		selectorAnim.SetBool("ShowCharacterSelect", yesno);
	}
	
	public virtual void SelectCharacter() {
		if (scroller.selected != null) {
			Service<AudioService>.I.PlayButtonClick();
			SelectableMinifig selectedMinifig = scroller.selected.GetComponent<SelectableMinifig>();
			GetController().SetSelectedCharacter(selectedMinifig.character);
			CloseCharacterSelection();
		}
	}
		
	public override ARPhotoController GetController() {
		if (MySingleton<MasterController>.instance.IsSantaMode) {
			return MySingleton<MasterController>.instance.makeAWishController;
		} else {
			return MySingleton<MasterController>.instance.arPhotoController;
		}
	}
}
