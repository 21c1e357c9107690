/*
 * Settings state that shows the settings screen on taking control and hides it on resign.
 */
using UnityEngine;

public class SettingsController : BaseStateController
{
    public override void TakeControl()
    {
        base.TakeControl();
        MySingleton<GUIController>.instance.settingsGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();
        MySingleton<GUIController>.instance.settingsGUIController.TransitionOff();
    }
}
