/*
 * Start-screen state that shows the start screen on taking control and hides it on resign; when
 * the config's SunsetMessage flag is set, it also opens the sunset popup.
 */
using UnityEngine;

public class AppStartController : BaseStateController
{
    public override void TakeControl()
    {
        base.TakeControl();
        MySingleton<GUIController>.instance.appStartGUIController.TransitionOn();
        if (Service<LegoConfigService>.I.configData.SunsetMessage)
        {
            MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.SunsetMessage);
        }
    }

    public override void ResignControl()
    {
        base.ResignControl();

        MySingleton<GUIController>.instance.appStartGUIController.TransitionOff();
    }
}
