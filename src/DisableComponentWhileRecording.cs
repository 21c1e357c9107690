/*
 * Turns componentToDisable off while VideoService records and restores its earlier enabled state
 * when recording stops. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class DisableComponentWhileRecording : MonoBehaviour
{
    public MonoBehaviour componentToDisable;

    private bool wasComponentEnabled;


    void Awake()
    {
        Service<VideoService>.I.Evt_OnRecordingStart += RecordingStarted;
        Service<VideoService>.I.Evt_OnRecordingStop += RecordingStopped;

        // If recording began before this Awake, the start event has already fired, so it is
        // applied here.
        if (Service<VideoService>.I.currentlyRecording)
        {
            RecordingStarted();
        }
    }

    void OnDestroy()
    {
        Service<VideoService>.I.Evt_OnRecordingStart -= RecordingStarted;
        Service<VideoService>.I.Evt_OnRecordingStop -= RecordingStopped;
    }

    void RecordingStarted()
    {
        // Example: if the start event fires twice without a stop, the second call saves false, and
        // the component stays disabled after the stop.
        wasComponentEnabled = componentToDisable.enabled;
        componentToDisable.enabled = false;
    }

    void RecordingStopped()
    {
        componentToDisable.enabled = wasComponentEnabled;
    }
}
