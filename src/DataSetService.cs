using System.Linq;
using UnityEngine;
using Vuforia;

/// <summary>
/// Switches the tracker to the poster data sets of one section. The scene names the data sets of
/// each section; listing another section's set too lets its posters be seen as wrong posters.
/// </summary>
public class DataSetService : Service<DataSetService>
{
	public enum DataSetGroupType
	{
		Minifig,
		Nexo,
		Santa,
	}

	public string[] minifigDataSets = new string[0];
	public string[] nexoDataSets = new string[0];
	public string[] santaDataSets = new string[0];

	protected override void InitService() {}

	public void SelectDataSetAndStart(DataSetGroupType type)
	{
		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		foreach (DataSet dataSet in GetDataSets(tracker, type))
		{
			tracker.ActivateDataSet(dataSet);
		}
		tracker.Start();
	}

	public void StopTrackerAndDisableDataSet(DataSetGroupType type)
	{
		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		tracker.Stop();
		foreach (DataSet dataSet in GetDataSets(tracker, type))
		{
			tracker.DeactivateDataSet(dataSet);
		}
	}

	private DataSet[] GetDataSets(ObjectTracker tracker, DataSetGroupType type)
	{
		string[] names = type == DataSetGroupType.Nexo ? nexoDataSets : type == DataSetGroupType.Santa ? santaDataSets : minifigDataSets;
		return tracker.GetDataSets().Where(d => names.Contains(d.Path)).ToArray();
	}
}
