/*
 * Camera-mode choice state. On taking control it passes MasterController's Santa-mode flag to the
 * GUI before the transition, so the screen is set up before it appears, and it hides the screen on
 * resign.
 */
using UnityEngine;

public class PickCameraModeController : BaseStateController
{
    public Texture PreScanPosters;

    public Texture SantaPoster;
    public UITexture PosterTexture;

    public string NormalInstructionLocalizationKey;
    public string SantaInstructionLocalizationKey;
    public McDUILocalize InstructionLabel;

    public GameObject NotInStoreButton;
    public Transform ScanNowButton;

    public override void TakeControl()
    {
        base.TakeControl();

        MySingleton<GUIController>.instance.pickCameraModeGUIController.SetSantaMode(MySingleton<MasterController>.instance.IsSantaMode);

        MySingleton<GUIController>.instance.pickCameraModeGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();

        MySingleton<GUIController>.instance.pickCameraModeGUIController.TransitionOff();
    }
}
