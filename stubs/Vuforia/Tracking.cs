// Stand-in for Vuforia's poster tracking (TrackableBehaviour, ImageTargetBehaviour, ITrackableEventHandler,
// DataSet, ObjectTracker, TrackerManager): no camera image; the host says which poster the camera sees.
// A seen poster is reported (TRACKED) only while the tracker runs and a data set holding it is active;
// otherwise it is NOT_FOUND. Seeing / losing a poster, stopping the tracker and deactivating a data set
// report at once; starting the tracker or activating a set reports on the trackable's next frame, as a
// real tracker needs a camera frame (so handlers enabled right after the start hear it).
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
	public interface ITrackableEventHandler
	{
		void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}

	public class TrackableBehaviour : MonoBehaviour
	{
		public enum Status
		{
			NOT_FOUND,
			DETECTED,
			TRACKED,
			EXTENDED_TRACKED,
		}

		public string TrackableName;

		List<ITrackableEventHandler> handlers;
		bool seen;

		/// <summary>The last status reported to the handlers.</summary>
		public Status CurrentStatus { get; private set; }

		public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
		{
			if (this.handlers == null)
			{
				this.handlers = new List<ITrackableEventHandler>();
			}
			this.handlers.Add(handler);
		}

		/// <summary>Host entry: the camera sees (true) or no longer sees (false) this poster.</summary>
		public void SetTracked(bool found)
		{
			this.seen = found;
			Refresh();
		}

		void Update()
		{
			Refresh();
		}

		internal void Refresh()
		{
			ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
			Status status = this.seen && tracker.IsTracking(this) ? Status.TRACKED : Status.NOT_FOUND;
			if (status == this.CurrentStatus)
			{
				return;
			}
			Status previous = this.CurrentStatus;
			this.CurrentStatus = status;
			if (this.handlers != null)
			{
				foreach (ITrackableEventHandler handler in this.handlers.ToArray())
				{
					handler.OnTrackableStateChanged(previous, status);
				}
			}
		}
	}

	public class ImageTargetBehaviour : TrackableBehaviour
	{
	}

	/// <summary>A named set of posters; the host creates it and adds its trackables.</summary>
	public class DataSet
	{
		internal readonly List<TrackableBehaviour> trackables = new List<TrackableBehaviour>();

		public string Path { get; private set; }

		public bool Load(string path)
		{
			this.Path = path;
			return true;
		}

		/// <summary>Host entry: puts a poster in this set.</summary>
		public void Add(TrackableBehaviour trackable)
		{
			this.trackables.Add(trackable);
		}

	}

	public class ObjectTracker
	{
		readonly List<DataSet> dataSets = new List<DataSet>();
		readonly List<DataSet> activeDataSets = new List<DataSet>();

		bool isActive;

		public DataSet CreateDataSet()
		{
			DataSet dataSet = new DataSet();
			this.dataSets.Add(dataSet);
			return dataSet;
		}

		public IEnumerable<DataSet> GetDataSets()
		{
			return this.dataSets;
		}

		public bool ActivateDataSet(DataSet dataSet)
		{
			if (!this.activeDataSets.Contains(dataSet))
			{
				this.activeDataSets.Add(dataSet);
			}
			return true;
		}

		public bool DeactivateDataSet(DataSet dataSet)
		{
			this.activeDataSets.Remove(dataSet);
			RefreshAll(dataSet);
			return true;
		}

		public bool Start()
		{
			this.isActive = true;
			return true;
		}

		public void Stop()
		{
			this.isActive = false;
			foreach (DataSet dataSet in this.activeDataSets.ToArray())
			{
				RefreshAll(dataSet);
			}
		}

		internal bool IsTracking(TrackableBehaviour trackable)
		{
			return this.isActive && this.activeDataSets.Exists(d => d.trackables.Contains(trackable));
		}

		static void RefreshAll(DataSet dataSet)
		{
			foreach (TrackableBehaviour trackable in dataSet.trackables)
			{
				if (trackable != null)
				{
					trackable.Refresh();
				}
			}
		}
	}

	public class TrackerManager
	{
		internal static TrackerManager instance;

		readonly ObjectTracker objectTracker = new ObjectTracker();

		public static TrackerManager Instance
		{
			get { return instance ?? (instance = new TrackerManager()); }
		}

		public T GetTracker<T>() where T : class
		{
			return this.objectTracker as T;
		}
	}
}
