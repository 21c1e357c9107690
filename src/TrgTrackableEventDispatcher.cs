using UnityEngine;

/// <summary>
/// Scene-wide relay of poster found / lost events, raised by the targets and heard by the AR
/// section controllers and TargetManager.
/// </summary>
public class TrgTrackableEventDispatcher : MySingleton<TrgTrackableEventDispatcher>
{
	public delegate void EventHandler(TrgTrackableEventHandler target);

	public event EventHandler TrackingFound = delegate { };
	public event EventHandler TrackingLost = delegate { };

	/// <summary>
	/// Does nothing while no dispatcher is in the scene.
	/// </summary>
	public static void OnTrackingFound(TrgTrackableEventHandler target)
	{
		if (instance != null)
		{
			instance.TrackingFound(target);
		}
	}

	public static void OnTrackingLost(TrgTrackableEventHandler target)
	{
		if (instance != null)
		{
			instance.TrackingLost(target);
		}
	}
}
