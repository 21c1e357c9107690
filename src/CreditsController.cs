/*
 * Credits state that shows the credits screen on taking control and hides it on resign.
 */
using UnityEngine;

public class CreditsController : BaseStateController
{

    public override void TakeControl()
    {
        base.TakeControl();
        MySingleton<GUIController>.instance.creditsGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();
        MySingleton<GUIController>.instance.creditsGUIController.TransitionOff();
    }
}
