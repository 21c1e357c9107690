/// <summary>
/// Shows the scroll view from its start on each open and close, and the close button returns to
/// Settings.
/// </summary>
public class TermsOfUseGUIController : GUIModuleBaseController {
	public UIScrollView scrollView;
	
	public void PressedClose()
	{
		MySingleton<MasterController>.instance.ChangeState(AppState.Settings);
	}
	
	public override void TransitionOn()
	{
		this.scrollView.ResetPosition();
		base.TransitionOn();
	}
	public override void TransitionOff()
	{
		this.scrollView.ResetPosition();
		base.TransitionOff(true);
	}
}
