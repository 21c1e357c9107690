/*
 * Nexo pre-scan state that shows its screen on taking control and hides it on resign.
 */
using UnityEngine;

public class NexoPreScanController : BaseStateController
{
    public override void TakeControl()
    {
        base.TakeControl();
        MySingleton<GUIController>.instance.nexoPreScanGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();
        MySingleton<GUIController>.instance.nexoPreScanGUIController.TransitionOff();
    }
}
