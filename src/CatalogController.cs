/*
 * Catalog state that shows the catalog screen and snaps it to index 0 on every TakeControl, so
 * each visit starts at the first item, and hides it on resign.
 */
using UnityEngine;

public class CatalogController : BaseStateController
{
    public override void TakeControl()
    {
        base.TakeControl();
        MySingleton<GUIController>.instance.catalogGUIController.TransitionOn();
        MySingleton<GUIController>.instance.catalogGUIController.SnapToIndex(0);
    }

    public override void ResignControl()
    {
        base.ResignControl();
        MySingleton<GUIController>.instance.catalogGUIController.TransitionOff();
    }
}
