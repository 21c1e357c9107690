/*
 * Non-AR photo state with the same first-run gate as the AR section but its own PlayerPrefs key.
 * The first time, it sends the app to the first-run instructions and sets the key; on later visits
 * it shows the photo screen.
 */
using UnityEngine;

public class NonARPhotoController : BaseStateController
{
    private Texture2D _photoTexture;

    public override void TakeControl()
    {
        Debug.Log("has seen instructions before: " + PlayerPrefs.GetInt("hasSeenNonARInstructionsBefore", 0));
        // In the first-run branch base.TakeControl is not called, so isControlling stays false
        // while the instructions show.
        if (PlayerPrefs.GetInt("hasSeenNonARInstructionsBefore", 0) > 0)
        {
            base.TakeControl();
            MySingleton<GUIController>.instance.nonARPhotoGUIController.TransitionOn();
        }
        else
        {
            MySingleton<GUIController>.instance.instructionsGUIController.useFirstRunInstructionsCloseButton = true;
            MySingleton<MasterController>.instance.ChangeState(AppState.Instructions);
            // Written after the state change, so the following TakeControl shows the photo screen.
            PlayerPrefs.SetInt("hasSeenNonARInstructionsBefore", 1);
        }

        // Autofocus is requested on both branches; a rejected mode is only logged.
        bool focusModeSet = Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

        if (!focusModeSet)
        {
            UnityEngine.Debug.Log("Failed to set focus mode (unsupported mode).");
        }
    }

    public override void ResignControl()
    {
        base.ResignControl();
        MySingleton<GUIController>.instance.nonARPhotoGUIController.TransitionOff();
    }
}
