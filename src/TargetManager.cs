/*
 * Combines the dispatcher's found and lost events for two trackables into one pair of events.
 * OnAllTargetsFound fires once when both are tracked. TrackingAll blocks repeats until a loss or a
 * disable resets it. OnAllTargetsLost fires when the shield is no longer tracked.
 */
using System;
using UnityEngine;

public class TargetManager : MonoBehaviour
{
    public TrgTrackableEventHandler shield;
    public TrgTrackableEventHandler poster;

    public event Action OnAllTargetsFound = () => { };
    public event Action OnAllTargetsLost= () => { };

    public bool TrackingAll = false;

    public void Start()
    {
        MySingleton<TrgTrackableEventDispatcher>.instance.TrackingFound += new TrgTrackableEventDispatcher.EventHandler(OnTrackerFound);
        MySingleton<TrgTrackableEventDispatcher>.instance.TrackingLost += new TrgTrackableEventDispatcher.EventHandler(OnTrackerLost);
    }

    public void OnTrackerFound(TrgTrackableEventHandler target)
    {
        if (!this.gameObject.activeInHierarchy)
            return;

        // The target argument is ignored. Only the two handlers' isTracking flags decide.
        if (!TrackingAll && shield.isTracking && poster.isTracking)
        {
            OnAllTargetsFound();
            TrackingAll = true;
        }

    }

    public void OnTrackerLost(TrgTrackableEventHandler target)
    {
        if (!this.gameObject.activeInHierarchy)
            return;
            
        // When only the poster is lost, no lost event fires, but TrackingAll is still reset. A
        // later found event can then raise OnAllTargetsFound again.
        if (!shield.isTracking)
        {
            OnAllTargetsLost();
        }

        TrackingAll = false;
    }

    public void OnDisable()
    {
        OnAllTargetsLost();
        TrackingAll = false;
    }

    public void OnEnable()
    {
        // Re-checks both flags on enable, so targets that were already tracked while the object
        // was disabled still raise the found event.
        OnTrackerFound(null);
    }
}
