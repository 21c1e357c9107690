/*
 * A trackable handler that belongs to a group. Found and lost events are ignored while the
 * component is disabled. Otherwise the handler sets isTracking and forwards itself to the manager
 * that InitHolderDict assigned.
 */
using UnityEngine;

public class TrgMultiTrackableEventHandler : TrgTrackableEventHandler
{
    public TrgMultiTrackableEventManager manager;

    #region PROTECTED_METHODS

    protected override void OnTrackingFound()
    {
        if(!enabled) return;

        isTracking = true;

        if (manager != null)
        {
            manager.OnTargetFound (this);
        }
    }

    protected override void OnTrackingLost()
    {
        if(!enabled) return;

        isTracking = false;

        if (manager != null)
        {
            manager.OnTargetLost (this);
        }
    }

    #endregion // PROTECTED_METHODS

}
