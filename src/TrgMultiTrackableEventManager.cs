/*
 * Treats a group of trackables as one target, and pairs each handler with a holder transform by
 * list index. The first handler found reports the group as found to the dispatcher. Each found
 * event reparents everything under the current holder to that target's holder. Only the loss of
 * the current target reports the group as lost. Example: A found reports found and moves children
 * to A's holder. B found moves them to B's holder without a report. A lost is ignored. B lost
 * reports lost.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrgMultiTrackableEventManager : TrgTrackableEventHandler
{
    public List<TrgMultiTrackableEventHandler> handlerList;
    public List<Transform> holderList;

    public Transform CurrentHolder;

    Dictionary<TrgTrackableEventHandler, Transform> _holders;
    private Dictionary<TrgTrackableEventHandler, Transform> holders
    {
        get
        {
            // After a failed build, _holders stays null, so each access tries the build again and
            // returns null.
            if(_holders == null)
                InitHolderDict ();

            return _holders;
        }

        set
        {
            this._holders = value;
        }
    }

    TrgTrackableEventHandler _currentTarget;

    public void InitHolderDict()
    {
        // The lists pair by index, so different lengths would misalign them. No dictionary is
        // built in that case.
        if (handlerList.Count != holderList.Count)
        {
            Debug.Log ("Holder list and handler list have a different number of elements.");
            return;
        }

        holders = new Dictionary<TrgTrackableEventHandler, Transform> ();

        for (int i = 0; i < handlerList.Count; i ++)
        {
            handlerList[i].manager = this;
            // Add throws if the same handler appears twice in handlerList.
            holders.Add(handlerList[i], holderList[i]);
        }
    }

    public override void EnableTracking ()
    {
        foreach(KeyValuePair<TrgTrackableEventHandler, Transform> entry in holders) 
        {
            entry.Key.EnableTracking ();
        }
    }

    public override void DisableTracking ()
    {
        foreach(KeyValuePair<TrgTrackableEventHandler, Transform> entry in holders) 
        {
            entry.Key.DisableTracking ();
        }
    }

    public void OnTargetFound (TrgTrackableEventHandler target)
    {
        // Set before the dispatch, so listeners (TargetManager) see this target as tracked.
        isTracking = true;

        // A switch between targets keeps _currentTarget non-null, so only the first find after a
        // loss dispatches.
        if (this._currentTarget == null && MySingleton<TrgTrackableEventDispatcher>.instance != null)
        {
            TrgTrackableEventDispatcher.OnTrackingFound (this);
        }

        // The indexer throws for a handler that InitHolderDict did not register.
        MoveChildren (CurrentHolder, holders [target]);
        _currentTarget = target;
        CurrentHolder = holders [target];
    }

    public void OnTargetLost (TrgTrackableEventHandler target)
    {
        if (target == _currentTarget)
        {
            if (MySingleton<TrgTrackableEventDispatcher>.instance != null)
            {
                TrgTrackableEventDispatcher.OnTrackingLost (this);
            }

            _currentTarget = null;
            // Cleared only with the current target: a non-current one lost leaves it tracked.
            isTracking = false;
        }
    }

    void MoveChildren(Transform source, Transform destination)
    {
        // need to load array here to avoid InvalidOp exception when moving items mid-loop
        Transform[] children = source.Cast<Transform> ().ToArray ();

        for (int i = 0; i < children.Length; i ++)
        {
            // Passing false keeps each child's local position, rotation and scale, so content sits
            // the same way on the new holder.
            children [i].SetParent (destination, false);
        }
    }
}
