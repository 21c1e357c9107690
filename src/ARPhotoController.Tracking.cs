using UnityEngine;

public partial class ARPhotoController
{
    /// <summary>
    /// A poster of this section activates its character; a poster of another section only shows
    /// this section's wrong-poster popup, with the prompt of the section that poster belongs to.
    /// </summary>
    protected virtual void HandleTrackingFound(TrgTrackableEventHandler target)
    {
        UnityEngine.Debug.Log("target found: " + target.name);

        if (!SectionContainsTarget(this, target))
        {
            SetPopupPromptForTarget(target);
            MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(wrongPosterPopup);
            return;
        }

        ActivateTargetForPoster(target);
        isTracking = true;
        guiController.OnTrackingFound();
    }

    /// <summary>
    /// The wrong-poster popups have no close button, so losing the wrong poster closes this
    /// section's one if it is open.
    /// </summary>
    protected void CloseWrongPosterPopupIfNeeded(TrgTrackableEventHandler target)
    {
        PopupGUIController popup = MySingleton<GUIController>.instance.popupGUIControler;

        if (!SectionContainsTarget(this, target) && popup.holder.activeInHierarchy && popup.currentPopupType == wrongPosterPopup)
        {
            popup.PressedClose();
        }
    }
}
