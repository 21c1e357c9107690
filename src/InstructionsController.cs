/*
 * Instructions state. Before showing the screen, it picks the instruction set from the state the
 * app came from: Poster after PickCameraMode or ARPhoto, Nexo after Nexo or NexoPreScan, and
 * Welcome otherwise. The GUI is configured before base.TakeControl and the transition.
 */
using UnityEngine;

public class InstructionsController : BaseStateController
{

    public override void TakeControl()
    {
        Debug.Log("Setting the instructions flag to: " + (MySingleton<MasterController>.instance.currentState != AppState.NonARPhoto) + " because previous state is: " + MySingleton<MasterController>.instance.previousState);

        // Select instructions
        MySingleton<GUIController>.instance.instructionsGUIController.useARInstructions = MySingleton<MasterController>.instance.previousState != AppState.NonARPhoto;

        // Example: arriving from ARPhoto on its first visit gives useARInstructions true and the
        // Poster set; arriving from NonARPhoto gives useARInstructions false and the Welcome set.
        if (MySingleton<MasterController>.instance.previousState == AppState.PickCameraMode || MySingleton<MasterController>.instance.previousState == AppState.ARPhoto)
        {
            MySingleton<GUIController>.instance.instructionsGUIController.SelectInstructionSet(InstructionsGUIController.InstructionType.Poster);
        }
        else if (MySingleton<MasterController>.instance.previousState == AppState.Nexo || MySingleton<MasterController>.instance.previousState == AppState.NexoPreScan)
        {
            MySingleton<GUIController>.instance.instructionsGUIController.SelectInstructionSet(InstructionsGUIController.InstructionType.Nexo);
        }
        else
        {
            MySingleton<GUIController>.instance.instructionsGUIController.SelectInstructionSet(InstructionsGUIController.InstructionType.Welcome);
        }

        base.TakeControl();

        MySingleton<GUIController>.instance.instructionsGUIController.TransitionOn();
    }

    public override void ResignControl()
    {
        base.ResignControl();
        MySingleton<GUIController>.instance.instructionsGUIController.TransitionOff();
    }
}
