/*
 * Runs one AR photo section as an app state. On the first visit it only sends the app to the
 * first-run instructions; on later visits it starts the data set, enables tracking on each poster
 * target, subscribes HandleTrackingFound and HandleTrackingLost to the shared dispatcher and shows
 * the GUI. ActivateTargetForPoster either activates a poster's character directly or asks the GUI
 * to open character selection. selectedCharacter and lastTrackedTarget carry state between the
 * tracking handlers, selection and the photo and animation calls. StopAR clears both, and
 * ResignControl undoes everything StartAR set up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class ARPhotoController : BaseStateController
{
    /// <summary>
    /// Root of the AR content: StartAR and StopAR toggle it active, and SetRenderersEnabled
    /// switches every Renderer below it, inactive children included.
    /// </summary>
    public GameObject arHolder;

    /// <summary>
    /// StopAR destroys this texture and nulls it, so the reference never outlives one AR session.
    /// </summary>
    private Texture2D _photoTexture;
    public TakePosterPhotoGUIController guiController;

    

    /// <summary>
    /// Start gives each entry the GUI controller; ActivateCharacter and the idle checks walk this
    /// list, so a character missing from it is never deactivated or polled.
    /// </summary>
    public List<ARCharacter> characters;

    /// <summary>
    /// Also read from other controllers through SectionContainsTarget, so membership here decides
    /// which section's popup prompt appears.
    /// </summary>
    public List<TrgTrackableEventHandler> posterTargets;

    public int SantaIdInPosterTargets;

    public PopupGUIController.PopupType wrongPosterPopup;

    public float currentLostTrackingDurration = 5.0f;

    /// <summary>
    /// Set only in StartAR when some target is already tracking, and cleared on loss and in StopAR;
    /// the idle checks return false while it is false.
    /// </summary>
    public bool isTracking;

    public bool needsToResetAnimation;

    /// <summary>
    /// ActivateTargetForPoster compares a newly found target with this to resume the previously
    /// selected character on the same poster.
    /// </summary>
    protected TrgTrackableEventHandler lastTrackedTarget;

    public ARCharacter selectedCharacter;

    public DataSetService.DataSetGroupType dataSetType;

    /// <summary>
    /// Lets the delayed status check run on the first StartAR only; later sessions skip it.
    /// </summary>
    private bool firstInit = true;


	// Use this for initialization
	public void Start ()
	{
        // Each character needs the GUI controller before any tracking event can reach it.
        foreach (ARCharacter character in characters)
        {
            character.GuiController = this.guiController;
        }
	}

    public override void TakeControl()
    {
        // The flag is 0 until the first visit sets it. On that visit the else branch runs,
        // base.TakeControl is not called, and isControlling stays false.
        if (PlayerPrefs.GetInt("hasSeenARInstructionsBefore", 0) > 0)
        {
            base.TakeControl();
            // The data set is selected and started before StartAR enables tracking on the targets.
            guiController.GetComponent<ScanningOutlineController>().HideAllCenterButton();
            Service<DataSetService>.I.SelectDataSetAndStart(this.dataSetType);
            StartAR();
            guiController.TransitionOn();
        }
        else
        {
            MySingleton<GUIController>.instance.instructionsGUIController.useFirstRunInstructionsCloseButton = true;
            MySingleton<MasterController>.instance.ChangeState(AppState.Instructions);
            // The flag is written after the state change, so the next TakeControl takes the AR
            // branch.
            PlayerPrefs.SetInt("hasSeenARInstructionsBefore", 1);
        }

        // Continuous autofocus is requested on both branches; if the device rejects it, the
        // failure is only logged.
        bool focusModeSet = Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

        if (!focusModeSet)
        {
            UnityEngine.Debug.Log("Failed to set focus mode (unsupported mode).");
        }
    }


    public override void ResignControl()
    {
        base.ResignControl();
        // The tracker and data set are stopped before StopAR disables the targets and clears the
        // selection.
        Service<DataSetService>.I.StopTrackerAndDisableDataSet(this.dataSetType);
        guiController.TransitionOff();
        StopAR();
    }

    private void StartAR()
    {
        SetTrackingActive(true);
        arHolder.SetActive(true);
        // Each StartAR adds one subscription per event and StopAR removes it, so the two calls
        // must stay paired.
        MySingleton<TrgTrackableEventDispatcher>.instance.TrackingFound += HandleTrackingFound;
        MySingleton<TrgTrackableEventDispatcher>.instance.TrackingLost += HandleTrackingLost;

        // Handles targets that are already tracking when AR starts. A tracked target without a
        // character still sets isTracking, and untracked targets have their character hidden.
        for (int i = 0; i < posterTargets.Count; i++)
        {
            if (posterTargets[i].isTracking)
            {
                if (posterTargets[i].character != null)
                    ActivateTargetForPoster(posterTargets[i]);
                isTracking = true;
            }
            else
            {
                if (posterTargets[i].character != null)
                    posterTargets[i].character.gameObject.SetActive(false);
            }
        }

        // With no target tracked, the GUI is put in its lost state straight away.
        if (!isTracking)
        {
            guiController.OnTrackingLost();
        }
        
        if (firstInit)
        {
            // Waits one second so the enabled objects settle, then asks each target to re-check
            // its status.
            StartCoroutine(WaitAndCheckStatus());
            firstInit = false;
        }
    }

    IEnumerator WaitAndCheckStatus()
    {
        // give time for enabling objects
        yield return new WaitForSeconds(1);

        foreach (var target in posterTargets)
        {
            target.CheckCurrentStatus();
        }
    }

    public void StopAR()
    {
        SetTrackingActive(false);
        arHolder.SetActive(false);
        StopAnimations();
        MySingleton<TrgTrackableEventDispatcher>.instance.TrackingFound -= HandleTrackingFound;
        MySingleton<TrgTrackableEventDispatcher>.instance.TrackingLost -= HandleTrackingLost;

        if (_photoTexture != null)
        {
            Destroy(_photoTexture);
            _photoTexture = null;
        }
        
        isTracking = false;
        // Every character gets OnTrackingLost(true), the same call ActivateCharacter makes for
        // characters that are not chosen.
        foreach (ARCharacter character in characters)
        {
            character.OnTrackingLost( true );
        }

        selectedCharacter = null;
        lastTrackedTarget = null;

        guiController.OnTrackingLost();
    }



    /// <summary>
    /// true enables tracking on every poster target; false disables it on every one.
    /// </summary>
    public void SetTrackingActive( bool yesNo )
    {
        if ( yesNo )
        {
            for ( int i = 0 ; i < posterTargets.Count ; i++ )
            {
                posterTargets[i].EnableTracking();
            }
        }
        else
        {
            for ( int i = 0 ; i < posterTargets.Count ; i++ )
            {
                posterTargets[i].DisableTracking();
            }
        }
    }

    /// <summary>
    /// Hides renderers rather than deactivating objects and keeps selectedCharacter and
    /// lastTrackedTarget, so finding the same poster again can resume the same character.
    /// </summary>
    protected virtual void HandleTrackingLost(TrgTrackableEventHandler target)
    {
        UnityEngine.Debug.Log("target lost: " + target.name);

        SetRenderersEnabled(false);

        if (selectedCharacter != null)
        {
            selectedCharacter.OnTrackingLost(false);
        }

        guiController.OnTrackingLost();

        isTracking = false;

        CloseWrongPosterPopupIfNeeded(target);
    }

    /// <summary>
    /// Needs target.character to be non-null. Example: the character has been seen and selection is
    /// not hidden. If the target equals lastTrackedTarget and the selected character needs no
    /// reset, that character is reactivated; otherwise the selection is cleared and the GUI opens
    /// selection. An unseen character, or hideCharacterSelect, activates target.character directly
    /// and selects it.
    /// </summary>
    protected virtual void ActivateTargetForPoster(TrgTrackableEventHandler target)
    {
        bool isAnimAvailable = (selectedCharacter != null && !selectedCharacter.needsToResetAnimation);
        
        if (target.character.HasBeenSeen() && !target.hideCharacterSelect)
        {
            if (target == lastTrackedTarget && isAnimAvailable)
            {
                ActivateCharacter(selectedCharacter);
            }
            else
            {
                selectedCharacter = null;
                guiController.OpenCharacterSelection(target.character);
            }
        }
        else
        {
            ActivateCharacter(target.character);
            selectedCharacter = target.character;
        }

        // Recorded on every path, including when selection is opened.
        lastTrackedTarget = target;
    }

    /// <summary>
    /// Renderers are switched on first because a lost target leaves them off; then the chosen
    /// character is found and every other character is sent OnTrackingLost(true).
    /// </summary>
    public void ActivateCharacter(ARCharacter character)
    {
        SetRenderersEnabled(true);
        character.OnTrackingFound();

        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i] != character)
            {
                characters[i].OnTrackingLost( true );
            }
        }
    }

    private void StopAnimations()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].Stop();
        }
    }

    public void PauseAnimations()
    {
        // There is no null check here, unlike the other selected-character calls, so call it only
        // while a character is selected; the same holds for ResumeAnimations.
        selectedCharacter.Pause();
    }

    public void ResumeAnimations()
    {
        selectedCharacter.Resume();
    }

    public bool ShouldShowPhotoButton()
    {
        return (selectedCharacter != null && selectedCharacter.ShouldShowPhotoButton());
    }

    /// <summary>
    /// Used in tandem with the prompt GUI for the powers to trigger sound
    /// </summary>
    public bool ShouldShowPlayButton()
    {
        return (selectedCharacter != null && selectedCharacter.ShouldShowPlayButton());
    }

    public void CharacterAnimationStartedIdle()
    {
        // Fades the photo centre button in over 0.25 when at least one character idles while
        // tracking.
        if (IsAnyCharacterInIdle())
        {
            guiController.GetComponent<ScanningOutlineController>().ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.PHOTO);
        }
    }

    public void CharacterAnimationExitedIdle()
    {
        // Fades the photo button out only when tracking and no character idles.
        if (AreAllCharactersOutOfIdle())
        {
            guiController.GetComponent<ScanningOutlineController>().ShowCenterButton(false, 0.25f, ScanningOutlineController.ButtonType.PHOTO);
        }
    }

    public bool IsAnyCharacterInIdle()
    {
        if (isTracking)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].IsIdling())
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Example: with isTracking false this returns false, so the photo button is not hidden; with
    /// tracking on and an empty list it returns true.
    /// </summary>
    public bool AreAllCharactersOutOfIdle()
    {
        if (isTracking)
        {
            for (int i = 0; i < characters.Count; i++)
            {
                if (characters[i].IsIdling())
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    public void ResetCharacterAnimations()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].Reset();
        }
    }

    public void LogPhotoEvent()
    {

    }

    public void NotifySelectedTimerStarted()
    {
        if (selectedCharacter != null)
        {
            selectedCharacter.StartedTimer();
        }
    }

    public void StartPosesOnSelected()
    {
        if (selectedCharacter != null)
        {
            selectedCharacter.StartPosing();
        }
    }

    /// <summary>
    /// character must be non-null. It is reset before activation, and ActivateCharacter deactivates
    /// every other character.
    /// </summary>
    public void SetSelectedCharacter(ARCharacter character)
    {
        selectedCharacter = character;
        character.Reset();
        ActivateCharacter(selectedCharacter);
    }

    public void SetRenderersEnabled(bool yesNo)
    {
        // The true argument includes inactive children, so renderers under disabled objects are
        // switched too.
        Renderer[] renderers = arHolder.GetComponentsInChildren<Renderer>(true);

        foreach (var r in renderers)
        {
            r.enabled = yesNo;
        }
    }

    public bool AreAnyCharactersDownloaded()
    {
        foreach (var character in characters)
        {
            if (character.IsDownloaded())
            {
                return true;
            }
        }

        return false;
    }

    public void DeleteDownloads()
    {
        foreach (var character in characters)
        {
            character.DeleteDownload();
        }
    }

    /// <summary>
    /// Looks up three controllers on MasterController and checks each one separately, so a target
    /// listed in more than one section shows each matching prompt.
    /// </summary>
    protected void SetPopupPromptForTarget(TrgTrackableEventHandler target)
    {
        ARPhotoController minifigController = MySingleton<MasterController>.instance.arPhotoController;
        ARPhotoController nexoController = MySingleton<MasterController>.instance.nexoController;
        ARPhotoController santaController = MySingleton<MasterController>.instance.makeAWishController;

        if (SectionContainsTarget(minifigController, target))
        {
            MySingleton<GUIController>.instance.popupGUIControler.ShowMinifigPrompt();
        }

        if (SectionContainsTarget(nexoController, target))
        {
            MySingleton<GUIController>.instance.popupGUIControler.ShowNexoPrompt();
        }

        if (SectionContainsTarget(santaController, target))
        {
            MySingleton<GUIController>.instance.popupGUIControler.ShowSantaPrompt();
        }
    }

    /// <summary>
    /// Compares every entry with == and does not stop at the first match; an empty list gives
    /// false.
    /// </summary>
    protected bool SectionContainsTarget(ARPhotoController section, TrgTrackableEventHandler target)
    {
        bool result = false;

        foreach (TrgTrackableEventHandler t in section.posterTargets)
        {
            if (t == target)
            {
                result = true;
            }
        }

        return result;
    }



}
