/*
 * Button handler that switches the app to the Nexo state.
 */
using UnityEngine;

public class NexoPreScanGUIController : GUIModuleBaseController
{
    public void PressedNexoButton()
    {
        MySingleton<MasterController>.instance.ChangeState(AppState.Nexo);
    }
}
