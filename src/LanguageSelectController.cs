/*
 * Language selection state that shows its screen on taking control and hides it on resign.
 */
using UnityEngine;

public class LanguageSelectController : BaseStateController
{
    public override void TakeControl()
    {
        base.TakeControl();
        
        MySingleton<GUIController>.instance.languageSelectGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();

        MySingleton<GUIController>.instance.languageSelectGUIController.TransitionOff();
    }
}
