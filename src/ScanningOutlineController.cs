/*
 * Shows the scanning panel when tracking is lost and hides it when a target is found, then picks
 * one center button from the GUI controller's state, driving Animator bools for the panel, frame
 * and stand prompts. Only one button is current at a time: switching scales the current one out
 * with iTween, queues the new one in buttonToTweenIn, and OnButtonTweenOut, called when that scale
 * finishes, clears currentButton and tweens the queued one in. The frame follows the photo button
 * and the stand prompts follow the play button. guiController is fetched in Awake from the same
 * object, so that component must be there.
 */
using UnityEngine;
using System.Collections;

public class ScanningOutlineController : MonoBehaviour {
    public enum ButtonType {
        PHOTO = 0,
        PLAY = 1,
        SELECT = 2,
        RECORD = 3,
        STOP_RECORD = 4
    }

    public Animator scannerPanelAnimator;
    public Animator[] standPromptAnimators;

    public GameObject photoButton;
    public GameObject recordButton;
    public GameObject stopRecordButton;
    public GameObject playButton;
    public GameObject selectButton;

    /// <summary>
    /// Set as soon as a button starts tweening in and cleared only when a tween out completes, so
    /// it can briefly name a button that is still shrinking.
    /// </summary>
    public GameObject currentButton;
    /// <summary>
    /// Button waiting for the current one to finish scaling out; cleared whenever a hide is
    /// requested, so a pending swap is dropped.
    /// </summary>
    GameObject buttonToTweenIn;
    iTween.EaseType buttonInTweenType = iTween.EaseType.spring;

    TakePosterPhotoGUIController guiController;

    public void Awake() {
        guiController = GetComponent<TakePosterPhotoGUIController>();
    }

    /// <summary>
    /// Hides all five buttons the same way HideAllCenterButton does, so each scales to zero over a
    /// quarter second at startup.
    /// </summary>
    public void Start() {
        ShowCenterButton(false, 0.25f, GetTypeOfButton(photoButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(playButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(selectButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(recordButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(stopRecordButton));
    }

    public void HideAllCenterButton() {
        ShowCenterButton(false, 0.25f, GetTypeOfButton(photoButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(playButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(selectButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(recordButton));
        ShowCenterButton(false, 0.25f, GetTypeOfButton(stopRecordButton));
    }

    public void HandleTrackingFound(TrgTrackableEventHandler target) {
        ShowScanner(false);

        // The photo gate is checked first, so play is offered only when the photo button isn't; if
        // neither applies, no button is shown and only the scanner is hidden.
        if (guiController.GetController().ShouldShowPhotoButton()) {
            // If it's currently recording just show the stop record button that's it
            if (Service<VideoService>.I.currentlyRecording) {
                ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.STOP_RECORD);
            }
            // if we're in photo mode, show the photo button
            else if (guiController.videoToggle.IsCameraSelected()) {
                ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.PHOTO);
                ShowFrame(true);
            }
            // if we're in video mode, show the record button
            else {
                ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.RECORD);
            }
        }
        else if (guiController.GetController().ShouldShowPlayButton()) {
            ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.PLAY);
        }
    }

    public void HandleTrgTrackingLost(TrgTrackableEventHandler target) {
        // Reverses tracking found: scanner on, frame off, and whichever button is current scaled
        // out.
        ShowScanner(true);
        ShowFrame(false);
        if (currentButton != null)
            ShowCenterButton(false, 0.25f, GetTypeOfButton(currentButton));
    }

    public void ShowScanner(bool yesNo) {
        ShowScanner(yesNo, 0.25f);
    }

    public void ShowScanner(bool yesNo, float revealDuration) {
        if (yesNo) {
            // check if we have a selected character, if so we may trigger an extra
            // gui animation statement
            var selectedCharacter = guiController.GetController().selectedCharacter;
            // LongTrackingLost is raised only when a selected character needs its animation reset;
            // hiding the scanner clears it.
            bool longTrackingLost = selectedCharacter != null && selectedCharacter.needsToResetAnimation;
            scannerPanelAnimator.SetBool("LongTrackingLost", longTrackingLost);
            scannerPanelAnimator.SetBool("ShouldBeVisible", true);
        }
        else {
            scannerPanelAnimator.SetBool("LongTrackingLost", false);
            scannerPanelAnimator.SetBool("ShouldBeVisible", false);
        }
    }

    public void ShowFrame(bool yesNo) {
        if (yesNo) {
            scannerPanelAnimator.SetBool("FrameIsVisible", true);
        }
        else {
            scannerPanelAnimator.SetBool("FrameIsVisible", false);
        }
    }

    public void ShowStandPrompt(bool yesNo) {
        foreach (Animator anim in standPromptAnimators) {
            if (yesNo)
                anim.SetBool("ShowingPrompt", true);
            else
                anim.SetBool("ShowingPrompt", false);
        }
    }

    /// <summary>
    /// Tracing a show request: with no button current, TweenButtonIn makes the requested one
    /// current, so the equality check below returns before SetButtonEnabled and the sound; with
    /// another button current, that one scales out, the requested one is queued and the sound plays
    /// now; with the same one current, nothing happens. A hide scales the given button out even if
    /// it isn't current, and its completion still clears currentButton.
    /// </summary>
    public void ShowCenterButton(
            bool yesNo,
            float revealDuration = 0.25f,
                ButtonType buttonType = ButtonType.PHOTO) {
        // determine which button we aspiring to show or hide
        GameObject button = null;
        switch (buttonType) {
        case ButtonType.PHOTO:
            button = photoButton;
            break;
        case ButtonType.PLAY:
            button = playButton;
            break;
        case ButtonType.SELECT:
            button = selectButton;
            break;
        case ButtonType.RECORD:
            button = recordButton;
            break;
        case ButtonType.STOP_RECORD:
            button = stopRecordButton;
            break;
        }

        // guard against a null return
        if (button == null)
            return;

        if (yesNo) {
            // show the photo button and kick off frame fade in since we are
            // now displaying a character which can be used for photo
            if (currentButton == null)
                TweenButtonIn(button, revealDuration);

            // button is visible and it's a photo or play button and that's not what the trigger wants to show
            // so we must start an asynchronouse tween out command whose on complete handle will start
            // a tween in of the desired asset
            if (currentButton != button) {
                TweenButtonOut(currentButton, revealDuration);
                buttonToTweenIn = button;
            }

            // the desired item is already visible so just exit
            if (currentButton == button) {
                return;
            }
            SetButtonEnabled(button, true);
            MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.

                CameraButtonAppear, true
            );
        }
        else {
            // clear out the last button to tween in
            buttonToTweenIn = null;
            TweenButtonOut(button, revealDuration);
            SetButtonEnabled(button, false);
        }
    }

    void TweenButtonIn(GameObject button, float duration) {
        // Every button scales up to full local scale over duration and then calls
        // PulseCameraButton on this object.
        Hashtable tweenParams = iTween.Hash("name", "BounceButton",
                                            "scale", Vector3.one,
                                            "islocal", true,
                                            "time", duration,
                                            "easetype", buttonInTweenType,
                                            "oncompletetarget", this.gameObject,
                                            "oncomplete", "PulseCameraButton"
                                        );
        if (button == photoButton) {
            tweenParams["oncompletetarget"] = this.gameObject;
            tweenParams["oncomplete"] = "PulseCameraButton";
            ShowFrame(true);
        }
        if (button == playButton) {
            ShowStandPrompt(true);
        }
        SetButtonEnabled(button, true);
        iTween.ScaleTo(button.gameObject, tweenParams);
        // Set when the tween starts, not when it completes, so a show request during the scale-up
        // sees this button as already current.
        currentButton = button;
    }

    /// <summary>
    /// Named as iTween's oncomplete in TweenButtonOut; it clears currentButton first so
    /// TweenButtonIn can take the slot for the queued button.
    /// </summary>
    void OnButtonTweenOut() {
        currentButton = null;
        // if we're waiting to tween in an a different asset, start doing that now
        if (buttonToTweenIn != null)
            TweenButtonIn(buttonToTweenIn, 0.25f);
    }

    void TweenButtonOut(GameObject button, float duration) {
        // Scales linearly to zero; the button is disabled at once below, while the scale-out is
        // still running.
        iTween.ScaleTo(button.gameObject, iTween.Hash("name", "BounceButtonOut",
                                                      "scale", Vector3.zero,
                                                      "islocal", true,
                                                      "time", duration,
                                                      "easetype", iTween.EaseType.linear,
                                                      "oncompletetarget", this.gameObject,
                                                      "oncomplete", "OnButtonTweenOut"
                                                     ));
        if (button == photoButton) {
            ShowFrame(false);
        }
        if (button == playButton) {
            ShowStandPrompt(false);
        }
        SetButtonEnabled(button, false);
    }

    void PlayKidSiloutte() {
    }

    /// <summary>
    /// Anything matching none of the play, select, record or stop fields maps to PHOTO, including
    /// photoButton itself.
    /// </summary>
    ButtonType GetTypeOfButton(GameObject button) {
        if (button == playButton) {
            return ScanningOutlineController.ButtonType.PLAY;
        }
        else if (button == selectButton) {
            return ScanningOutlineController.ButtonType.SELECT;
        }
        else if (button == recordButton) {
            return ScanningOutlineController.ButtonType.RECORD;
        }
        else if (button == stopRecordButton) {
            return ScanningOutlineController.ButtonType.STOP_RECORD;
        }
        return ScanningOutlineController.ButtonType.PHOTO;
    }

    void SetButtonEnabled(GameObject button, bool yesNo) {
        // GetComponentInChildren skips inactive objects by default, so the fallback searches
        // inactive children too; each button needs a UIButton somewhere below it, since the
        // fallback takes the first result by index.
        var uibutton = button.GetComponentInChildren<UIButton>();
        if (uibutton == null) {
            uibutton = button.GetComponentsInChildren<UIButton>(true)[0];
        }
        uibutton.isEnabled = yesNo;
    }
}
