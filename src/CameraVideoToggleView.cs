/*
 * Shows the selected capture mode, camera or video, by switching among three child transforms:
 * camera-on, video-on, and a both-off look used while disabled. The whole object is hidden when
 * the video service reports that recording is unavailable. It follows that service's enable and
 * disable events until it is destroyed. SetEnabled switches between the both-off look and the
 * selected look, while SetCameraSelected and SetVideoSelected change the selection and show it at
 * once.
 */
using UnityEngine;

public class CameraVideoToggleView : MonoBehaviour 
{
    public Transform cameraOnButton;
    public Transform videoOnButton;
    public Transform bothOff;

    /// <summary>
    /// Camera is the default selection, and Awake sets it again.
    /// </summary>
    private bool isCameraSelected = true;

    public bool Enabled
    {
        get;
        private set;
    }

    public void Awake()
    {
        isCameraSelected = true;
        if(Service<VideoService>.I != null)
        {
            // Hiding here does not skip the subscriptions below, so a later enable event can still
            // show the object.
            if (!Service<VideoService>.I.IsRecordingEnabled())
                gameObject.SetActive(false);

            // Stays subscribed until destroyed, so the toggle appears or hides if recording support
            // changes later.
            Service<VideoService>.I.Evt_OnRecordEnabled += OnVideoSupported;
            Service<VideoService>.I.Evt_OnRecordDisabled += OnVideoNotSupported;
        }
    }

    public void OnDestroy()
    {
        if(Service<VideoService>.I != null)
        {
            Service<VideoService>.I.Evt_OnRecordEnabled -= OnVideoSupported;
            Service<VideoService>.I.Evt_OnRecordDisabled -= OnVideoNotSupported;
        }
    }

    public void OnVideoSupported()
    {
        Debug.Log("Recieved video supported event");
        gameObject.SetActive(true);
    }

    public void OnVideoNotSupported()
    {
        Debug.Log("Recieved video not supported event");
        gameObject.SetActive(false);
    }

    public void SetEnabled(bool yesNo)
    {
        // A call with the current value does nothing. Enabled starts false, so a first
        // SetEnabled(false) also returns early.
        if (Enabled == yesNo)
        {
            return;
        }

        if (yesNo)
        {
            EnableSelectedToggle();
        }
        else
        {
            bothOff.gameObject.SetActive(true);
            videoOnButton.gameObject.SetActive(false);
            cameraOnButton.gameObject.SetActive(false);
        }

        Enabled = yesNo;
    }

    public void SetCameraSelected()
    {
        isCameraSelected = true;
        // Applies the look at once whatever Enabled is, which also hides bothOff.
        EnableSelectedToggle();
    }

    public void SetVideoSelected()
    {
        isCameraSelected = false;
        EnableSelectedToggle();
    }

    private void EnableSelectedToggle()
    {
        // Exactly one of the three transforms ends up active.
        Transform selected = isCameraSelected ? cameraOnButton : videoOnButton;
        Transform deselected = isCameraSelected ? videoOnButton : cameraOnButton;

        selected.gameObject.SetActive(true);
        deselected.gameObject.SetActive(false);
        bothOff.gameObject.SetActive(false);
    }

    public bool IsCameraSelected()
    {
        return isCameraSelected;
    }
}
