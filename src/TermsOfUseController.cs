/*
 * Terms-of-use state that shows its screen on taking control and hides it on resign.
 */
using UnityEngine;

public class TermsOfUseController : BaseStateController
{
    public override void TakeControl()
    {
        base.TakeControl();
        MySingleton<GUIController>.instance.termsOfUseGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();
        MySingleton<GUIController>.instance.termsOfUseGUIController.TransitionOff();
    }
}
