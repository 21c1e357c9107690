/*
 * Gallery state that shows the gallery screen on taking control and hides it on resign.
 */
using UnityEngine;

public class GalleryController : BaseStateController
{

    public override void TakeControl()
    {
        base.TakeControl();
        MySingleton<GUIController>.instance.galleryGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();

        MySingleton<GUIController>.instance.galleryGUIController.TransitionOff();
    }
}
