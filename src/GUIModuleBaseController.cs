/*
 * Slides a screen's holder sideways by one panel width with iTween, and moves its header and
 * footer vertically instead when the app goes to or from the guided activity state. Each
 * transition reads the current or previous app state from the master controller singleton to pick
 * the direction or the vertical path. BeginAnimating turns on the GUI controller's transition
 * holder and names AfterAnimateOn or AfterAnimateOff as the tween's completion callback.
 * AfterAnimateOff hides the holder and turns the transition holder off again. Subclasses override
 * the virtual transition and callback methods and may replace easeType.
 */
using UnityEngine;
using System.Collections;

public class GUIModuleBaseController : MonoBehaviour {
	
	public GameObject holder;				// holder object
	
	public GameObject header;
	public GameObject footer;
	private float footerHeight, headerHeight;
		
    private TweenPosition tweenPosition;
	/// <summary>
	/// Sets how far off-screen a panel sits sideways. It is also the divisor that turns any move
	/// distance into a duration, vertical moves included.
	/// </summary>
	internal float distanceBetweenPanels = 1612f;
    /// <summary>
    /// Scales the clamped 0.3 to 1 ratio, so every timed move lasts between 0.135 and 0.45 seconds.
    /// </summary>
    private float durationScaler = 0.45f;

    protected iTween.EaseType easeType = iTween.EaseType.customCurve;

    public GUIModuleBaseController()
    {
    }
	
	public virtual void TransitionOn()
	{
		TransitionOn(false);
	}

	/// <summary>
	/// Forward entry starts at +distanceBetweenPanels and reversed entry at the negative side, and
	/// both slide to x 0. A reversed entry coming back from the guided activity skips the slide.
	/// </summary>
	public virtual void TransitionOn(bool reversed)
	{		
		if (!reversed)
		{
			ResetHeaderFooterPositions();
			holder.transform.localPosition = new Vector3(distanceBetweenPanels, 0.0f, holder.transform.localPosition.z);
		}
		else
		{
			// Only the reversed path checks previousState, so a forward entry always slides even
			// after the guided activity.
			if (MySingleton<MasterController>.instance.previousState == AppState.GuidedActivity)
			{
				// Guided activity is 'special' so move our stuff to the center
				TransitionOnFromUnderneath();			
				return;
			}
			else
			{
				ResetHeaderFooterPositions();
				holder.transform.localPosition = new Vector3(-distanceBetweenPanels, 0.0f, holder.transform.localPosition.z);
			}
		}
		
		holder.SetActive(true);
		BeginAnimating(0.0f, true);
	}

	/// <summary>
	/// Snaps the holder to the centre at once and animates only the header and footer. Each starts
	/// a quarter screen height past its edge, tweens back after a 0.15 s delay, and resets to its
	/// rest position on completion.
	/// </summary>
	public virtual void TransitionOnFromUnderneath()
	{
		holder.SetActive(true);
		holder.transform.localPosition = Vector3.zero;

		if (header != null)
		{
			// Screen.height / 4f divides as a float, so a 2048 pixel tall screen puts the header
			// at y 512.
			header.transform.localPosition = new Vector3(0.0f, Screen.height / 4f, header.transform.localPosition.z);
			AnimateY(header, headerHeight, 0.15f, true);
		}
		if (footer != null)
		{
			footer.transform.localPosition = new Vector3(0.0f, -Screen.height / 4f, footer.transform.localPosition.z);
			AnimateY(footer, footerHeight, 0.15f, true);
		}
		
		// Runs straight away, before the header and footer tweens finish, because this path starts
		// no holder tween to call it.
		AfterAnimateOn();
	}

	public virtual void TransitionOff()
	{
		if (MySingleton<MasterController>.instance.currentState == AppState.GuidedActivity) {
            // Guided activity is 'special' so move our stuff to the center
			TransitionOffToUnderneath();
		}
		else
		{
			TransitionOff(false);
		}	
	}

	/// <summary>
	/// Forward exit slides to the negative side and reversed exit to the positive side. Only the
	/// reversed path checks for the guided activity here.
	/// </summary>
	public virtual void TransitionOff(bool reversed)
	{
		if (!reversed)
			BeginAnimating(-distanceBetweenPanels, false);
		else
		{
			if (MySingleton<MasterController>.instance.currentState == AppState.GuidedActivity)
			{
				// Guided activity is 'special' so move our stuff to the center
				TransitionOffToUnderneath();
			}
			else
				BeginAnimating(distanceBetweenPanels, false);
		}			
	}

	/// <summary>
	/// Snaps the header and footer to rest, then tweens them a quarter screen out with no delay.
	/// The holder is not moved and no completion callback is set.
	/// </summary>
	public virtual void TransitionOffToUnderneath()
	{
		if (header != null)
		{
			header.transform.localPosition = new Vector3(0.0f, headerHeight, header.transform.localPosition.z);
			AnimateY(header, Screen.height / 4f, 0f);
		}
		if (footer != null)
		{
			footer.transform.localPosition = new Vector3(0.0f, footerHeight, footer.transform.localPosition.z);
			AnimateY(footer, -Screen.height / 4f, 0f);
		}
	}
	
	public virtual void PressedHomeButton()
	{	
		MySingleton<MasterController>.instance.ChangeState(AppState.AppStart);
	}
	
	public virtual void PressedInstructionsButton () {
		MySingleton<MasterController>.instance.ChangeState(AppState.Instructions);
	}
	
	
	/// <summary>
	/// Duration example: a full 1612 unit move gives a ratio of 1, so 0.45 s. A 400 unit move gives
	/// 0.248, which is clamped to 0.3, so 0.135 s.
	/// </summary>
	private void BeginAnimating(float destinationX, bool movingOn)
	{
		MySingleton<GUIController>.instance.SetTransitionHolderActive(true);
		
		// Animate on
		var distance = destinationX - this.holder.transform.localPosition.x;
		var dueTimeFromDistance = Mathf.Abs(distance) / distanceBetweenPanels;
        dueTimeFromDistance = Mathf.Clamp(dueTimeFromDistance, 0.3f, 1f);
        dueTimeFromDistance = dueTimeFromDistance * durationScaler;
		
		// iTween calls this method name on this.gameObject when the move completes, so renaming
		// either callback means changing these strings too.
		string funcName = "AfterAnimateOn";
		if (!movingOn)
			funcName = "AfterAnimateOff";

	    iTween.MoveTo(holder,iTween.Hash(
				"name", "AutoAnimatePanel",
				"position", new Vector3(destinationX, 0.0f, holder.transform.localPosition.z),
				"islocal", true,
				"time", dueTimeFromDistance,
				"easetype", easeType,
                "oncompletetarget", this.gameObject,
				"oncomplete", funcName
				));
	}

	public virtual void AfterAnimateOn()
	{
	}

	/// <summary>
	/// Undoes the SetTransitionHolderActive(true) call that BeginAnimating makes when a slide
	/// starts.
	/// </summary>
	public virtual void AfterAnimateOff()
	{
		holder.SetActive(false);
		MySingleton<GUIController>.instance.SetTransitionHolderActive(false);
    }

	/// <summary>
	/// Takes an absolute target y and times the move from the current y, using the same clamped
	/// ratio as BeginAnimating.
	/// </summary>
	public void AnimateY(GameObject headerOrFooter, float destinationY, float delay, bool resetHeaderFooters = false)
    {
		// 4 things to change to animate a footer or Header tweenposition
		// duration, delay, easetype, and position(according to height of header/footer.

		var distance = destinationY - headerOrFooter.transform.localPosition.y;
		var dueTimeFromDistance = Mathf.Abs(distance) / distanceBetweenPanels;
        dueTimeFromDistance = Mathf.Clamp(dueTimeFromDistance, 0.3f, 1f);
        dueTimeFromDistance = dueTimeFromDistance * durationScaler;

		TweenFooterOrHeader(headerOrFooter, destinationY, dueTimeFromDistance, delay, resetHeaderFooters);
	}

	/// <summary>
	/// Works like AnimateY, but the target is the current y plus distanceY: y 100 with distanceY
	/// -50 ends at 50.
	/// </summary>
	public void AnimateYByDistance(GameObject headerOrFooter, float distanceY, float delay, bool resetHeaderFooters = false)
    {
		// 4 things to change to animate a footer or Header tweenposition
		// duration, delay, easetype, and position(according to height of header/footer.

		var dueTimeFromDistance = Mathf.Abs(distanceY) / distanceBetweenPanels;
        dueTimeFromDistance = Mathf.Clamp(dueTimeFromDistance, 0.3f, 1f);
        dueTimeFromDistance = dueTimeFromDistance * durationScaler;
		float destinationY = headerOrFooter.transform.localPosition.y + distanceY;

		TweenFooterOrHeader(headerOrFooter, destinationY, dueTimeFromDistance, delay, resetHeaderFooters);
	}

	/// <summary>
	/// Always sets x to 0. Putting the object's name in the tween name keeps the header and footer
	/// tweens separate. With resetHeaderFooters, completion snaps every header and footer back to
	/// rest.
	/// </summary>
	private void TweenFooterOrHeader(GameObject headerOrFooter, float destinationY, float duration, float delay, bool resetHeaderFooters)
	{
		Hashtable hash = iTween.Hash(
				"name", "AutoAnimateHeaderFooter" + headerOrFooter.name,
				"position", new Vector3(0.0f, destinationY, headerOrFooter.transform.localPosition.z),
				"islocal", true,
				"time", duration,
				"easetype", easeType,
				"delay", delay);

		if (resetHeaderFooters)
		{
			hash["oncomplete"] = "ResetHeaderFooterPositions";
			hash["oncompletetarget"] = this.gameObject;
		}
		
		iTween.MoveTo(headerOrFooter, hash);
	}

	public virtual void GalleryBtnPressed()
	{
		MySingleton<MasterController>.instance.ChangeState(AppState.Gallery);
	}

	/// <summary>
	/// Rest means y at headerHeight or footerHeight with x forced to 0. Subclasses extend this to
	/// more objects.
	/// </summary>
	public virtual void ResetHeaderFooterPositions()
	{
		if (header != null)
			header.transform.localPosition = new Vector3(0.0f, headerHeight, header.transform.localPosition.z);	
		if (footer != null)
			footer.transform.localPosition = new Vector3(0.0f, footerHeight, footer.transform.localPosition.z);
	}
}
