/*
 * Shows one modal popup at a time from a fixed set of GameObjects chosen by PopupType.
 * DisplayPopup hides every popup, re-enables the close button and activates the requested one. It
 * then opens the holder, which notifies the current state controller and turns the gradients off;
 * closing reverses both. Several popup types hide the close button so it cannot dismiss them. A
 * separate prompt mechanism copies a title and texture from one of three configured entries into
 * every prompt widget.
 */
using UnityEngine;

public class PopupGUIController : GUIModuleBaseController {
    /// <summary>
    /// Each value maps to exactly one popup GameObject in DisplayPopup's switch.
    /// </summary>
    public enum PopupType {
        Saving,
        SaveError,
        CameraError,
        GalleryFullError,
        DeletePhoto,
        RateApp,
        MemoryFullError,
        NoInternetError,
        DownloadInterrupted,
        UnsupportedDevice,
        RecordingError,
        WrongPosterNexo,
        WrongPosterMinifig,
        WrongPosterSanta,
        SunsetMessage,
    }

    [System.Serializable]
    public class SectionPromptEntry {
        public string Title;
        public Texture2D Texture;
    }

    [System.Serializable]
    public class SectionPromptObject {
        public UILabel Title;
        public UITexture Texture;
    }


    public GameObject closeButton;

    public GameObject save;

    public GameObject saveError;

    public GameObject cameraError;

    public GameObject galleryFullError;

    public GameObject deletePhoto;

    public GameObject rateApp;

    public GameObject sunsetMessage;

    public GameObject memoryFullError;

    public GameObject noInternetError;

    public GameObject downloadInterrupted;

    public GameObject unsupportedDevice;

    public GameObject recordingError;

    public GameObject wrongPosterNexo;

    public GameObject wrongPosterMinifig;

    public GameObject wrongPosterSanta;

    public PopupType currentPopupType;

    public SectionPromptEntry SantaPrompt;
    public SectionPromptEntry MinifigPrompt;
    public SectionPromptEntry NexoPrompt;

    public SectionPromptObject[] Prompts;

    /// <summary>
    /// Starts false. PressedClose quits the application only when this is true and the camera error
    /// popup is current.
    /// </summary>
    bool shouldQuitOnClose = false;

    public override void TransitionOn() {
        holder.SetActive(true);

        // The state controller is told a popup opened, and then the gradients are hidden.
        // TransitionOff calls OnPopupClose and lets the master controller restore the gradients
        // for its state.
        MySingleton<MasterController>.instance.currentStateController.OnPopupOpen();
        MySingleton<GUIController>.instance.SetGradientsActive(false);
    }

    // Turn off popup offscreen.
    public override void TransitionOff() {
        holder.SetActive(false);

        MySingleton<MasterController>.instance.currentStateController.OnPopupClose();
        MySingleton<MasterController>.instance.SynchGradientsWithState();
    }

    public void DisplayPopup(PopupType popupToShow) {

        // Clearing every popup first keeps only the requested one visible, even when DisplayPopup
        // is called while another popup is open.
        HideAllPopups();
        // If we aren't showing the save popup, show the close button.
        closeButton.SetActive(true);

        currentPopupType = popupToShow;

        switch (currentPopupType) {
        case PopupType.SunsetMessage:
            sunsetMessage.SetActive(true);
            break;
        case PopupType.Saving:
            save.SetActive(true);
            // Don't allow closing.
            closeButton.SetActive(false);
            break;
        case PopupType.SaveError:
            saveError.SetActive(true);
            break;
        case PopupType.CameraError:
            cameraError.SetActive(true);
            // Don't allow closing.
            closeButton.SetActive(false);
            break;
        case PopupType.GalleryFullError:
            galleryFullError.SetActive(true);
            break;
        case PopupType.DeletePhoto:
            deletePhoto.SetActive(true);
            break;
        case PopupType.RateApp:
            rateApp.SetActive(true);
            // Stores 1 under sawRatingPrompt each time the rating popup is shown.
            PlayerPrefs.SetInt("sawRatingPrompt", 1);
            break;
        case PopupType.MemoryFullError:
            memoryFullError.SetActive(true);
            break;
        case PopupType.NoInternetError:
            noInternetError.SetActive(true);
            break;
        case PopupType.DownloadInterrupted:
            downloadInterrupted.SetActive(true);
            break;
        case PopupType.UnsupportedDevice:
            unsupportedDevice.SetActive(true);
            break;
        case PopupType.RecordingError:
            recordingError.SetActive(true);
            break;
        case PopupType.WrongPosterNexo:
            wrongPosterNexo.SetActive(true);
            // Don't allow closing.
            closeButton.SetActive(false);
            break;
        case PopupType.WrongPosterMinifig:
            wrongPosterMinifig.SetActive(true);
            // Don't allow closing.
            closeButton.SetActive(false);
            break;
        case PopupType.WrongPosterSanta:
            wrongPosterSanta.SetActive(true);
            // Don't allow closing.
            closeButton.SetActive(false);
            break;
        }

        // currentPopupType is already set when TransitionOn notifies the state controller.
        TransitionOn();
    }

    public void HideAllPopups() {
        // Deactivates each of the 15 popup objects and leaves the close button for DisplayPopup to
        // handle.
        save.SetActive(false);
        sunsetMessage.SetActive(false);
        saveError.SetActive(false);
        cameraError.SetActive(false);
        galleryFullError.SetActive(false);
        deletePhoto.SetActive(false);
        rateApp.SetActive(false);
        memoryFullError.SetActive(false);
        noInternetError.SetActive(false);
        downloadInterrupted.SetActive(false);
        recordingError.SetActive(false);
        unsupportedDevice.SetActive(false);

        wrongPosterMinifig.SetActive(false);
        wrongPosterNexo.SetActive(false);
        wrongPosterSanta.SetActive(false);
    }

    public void PressedClose() {
        if( shouldQuitOnClose && currentPopupType == PopupType.CameraError )
        {
            Application.Quit();
        }
        else
        {
            TransitionOff();
        }
    }

    public void PressedConfirmDelete() {
        // The full-screen view takes precedence: if it is active, only its current item is
        // deleted. Otherwise, if the gallery panel is active, DeleteImagesConfirmed runs. The
        // popup closes in every case.
        if (MySingleton<GUIController>.instance.mediaGallery.fullScreenPanel.activeInHierarchy) {
            // full screen
            MySingleton<GUIController>.instance.mediaGallery.fullScreenPanel
                .GetComponent<FullScreenView>().DeleteCurrentConfirmed();
        } else if (MySingleton<GUIController>.instance.mediaGallery.galleryPanel.activeInHierarchy) {
            MySingleton<GUIController>.instance.mediaGallery.DeleteImagesConfirmed();
        }
        TransitionOff();
    }

    public override void PressedHomeButton() {

        // Closes the popup first, so the state controller receives OnPopupClose before the base
        // home handling runs.
        PressedClose();
        base.PressedHomeButton();
    }

    public void ShowMinifigPrompt()
    {
        SetPrompts(MinifigPrompt);
    }

    public void ShowNexoPrompt()
    {
        SetPrompts(NexoPrompt);
    }

    public void ShowSantaPrompt()
    {
        SetPrompts(SantaPrompt);
    }

    public void SetPrompts(SectionPromptEntry entry)
    {
        // Every prompt widget gets the same title and texture; an empty Prompts array changes
        // nothing.
        foreach(var prompt in Prompts)
        {
            prompt.Title.text = entry.Title;
            prompt.Texture.mainTexture = entry.Texture;
        }
    }
}
