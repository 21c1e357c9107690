using UnityEngine;
using Vuforia;

/// <summary>
/// One poster target. It hears the TrackableBehaviour on its own GameObject and reports found / lost
/// through TrgTrackableEventDispatcher, also while disabled: a stopped section's poster can then be
/// shown as a wrong poster by the section in control.
/// </summary>
public class TrgTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	public ARCharacter character;

	/// <summary>
	/// Skips character selection for this poster; its character plays at once.
	/// </summary>
	public bool hideCharacterSelect;

	public bool isTracking;

	// Awake, not Start: a handler disabled before its first frame must still hear its poster.
	void Awake()
	{
		// A handler without a trackable of its own (a multi-target manager) hears nothing here.
		TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
		if (trackable != null)
		{
			trackable.RegisterTrackableEventHandler(this);
		}
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		if (IsFound(newStatus))
		{
			OnTrackingFound();
		}
		else
		{
			OnTrackingLost();
		}
	}

	/// <summary>
	/// Reports the trackable's current state again where this handler does not hold it yet, e.g. a
	/// poster found while the handler was disabled.
	/// </summary>
	public void CheckCurrentStatus()
	{
		TrackableBehaviour trackable = GetComponent<TrackableBehaviour>();
		if (trackable == null)
		{
			return;
		}

		bool found = IsFound(trackable.CurrentStatus);
		if (found && !isTracking)
		{
			OnTrackingFound();
		}
		else if (!found && isTracking)
		{
			OnTrackingLost();
		}
	}

	static bool IsFound(TrackableBehaviour.Status status)
	{
		return status == TrackableBehaviour.Status.DETECTED ||
			status == TrackableBehaviour.Status.TRACKED ||
			status == TrackableBehaviour.Status.EXTENDED_TRACKED;
	}

	protected virtual void OnTrackingFound()
	{
		isTracking = true;
		TrgTrackableEventDispatcher.OnTrackingFound(this);
	}

	protected virtual void OnTrackingLost()
	{
		isTracking = false;
		TrgTrackableEventDispatcher.OnTrackingLost(this);
	}

	public virtual void EnableTracking()
	{
		enabled = true;
	}

	public virtual void DisableTracking()
	{
		enabled = false;
		isTracking = false;
	}
}
