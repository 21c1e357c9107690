/*
 * Connects Everyplay's recording callbacks to this service's events and flags, and manages the
 * recording thumbnail. While a recording runs, a thumbnail is taken 2 to 5 seconds after the
 * start. If none was taken by then, StopRecording takes one and waits for Everyplay's
 * ThumbnailTextureReady before it stops. Once currentlyRecording clears, the ready thumbnail and a
 * one-fifth-size copy are encoded and saved to the gallery.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class VideoService : Service<VideoService>
{
    public event Action Evt_OnRecordEnabled = () => { };
    public event Action Evt_OnRecordDisabled = () => { };

    public event Action Evt_OnRecordingStart = () => { };
    public event Action Evt_OnRecordingStop = () => { };

    public ScreenGrabber arCamera;

    [HideInInspector]
    public bool currentlyRecording = false; // if the user is currently recording
    private bool isRecordingEnabled; // if the user can record
    /// <summary>
    /// Set when Everyplay delivers the thumbnail texture. WaitThenStop holds the stop until this is
    /// true.
    /// </summary>
    private bool confirmedThumbnailThisRecording = false; // the thumbnail is got at some point
    /// <summary>
    /// Set once a thumbnail has been handed to Everyplay. It stops the random and stop-time paths
    /// from taking another.
    /// </summary>
    private bool tookThumbnailThisRecording = false; // if it waiting on the thumbnail

    private Texture2D tmpThumbnailSmall; // used by gpu offload
    private Texture2D tmpThumbnailBig;

    protected override void InitService ()
    {
        Everyplay.ReadyForRecording += SetRecordingEnabled;
        Everyplay.RecordingStarted += RecordingStartedDelegate;
        Everyplay.RecordingStopped += RecordingStoppedDelegate;
        Everyplay.ThumbnailTextureReady += ThumbnailTextureReady;
    }

    private void resetFlags()
    {
        this.currentlyRecording = false;
        this.tookThumbnailThisRecording = false;
        this.confirmedThumbnailThisRecording = false;
    }

    private void SetRecordingEnabled(bool enabled)
    {
        Debug.Log("===== SetRecordingEnabled enabled = " + enabled);
        Debug.Log("===== IsRecordingSupported() = " + Everyplay.IsRecordingSupported());

        // Compares against the stored value. A first call with false returns here, so the memory
        // check waits for the first call that changes the state.
        if(enabled == isRecordingEnabled){ return; }

        // The stored value also needs device support, so an enabled event can still leave
        // recording disabled.
        this.isRecordingEnabled = enabled && Everyplay.IsRecordingSupported();

        if(firstRun)
        {
            firstRun = false;

            // systemMemorySize is in megabytes, so devices under 700 MB get the popup. They are
            // only marked low-memory when recording is enabled.
            if(SystemInfo.systemMemorySize < 700)
            {
                MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.UnsupportedDevice);

                if(isRecordingEnabled)
                {
                    Everyplay.SetLowMemoryDevice(true);
                }
            }
        }
        
        if(this.isRecordingEnabled)
        {
            // The thumbnail textures are sized from the current screen and rebuilt on each enable.
            // They must exist before RetrieveThumbnailCo or the save step uses them.
            InitThumbnailTexture();
            Evt_OnRecordEnabled();
        }
        else
        {     
            Evt_OnRecordDisabled();
        }
    }

    public void StartRecording()
    {
        if(!isRecordingEnabled)
        {
            Debug.Log("Recording is not enabled");
            return;
        }

        if(currentlyRecording)
        {
            Debug.Log("Tried to record while already recording");
            return;
        }

        // Only a request. Until Everyplay's started event arrives, currentlyRecording stays false
        // and a second call also gets through.
        Everyplay.StartRecording();
    }

    // take a thumbnail random between 2 and 5 seconds
	public IEnumerator TakeRandomThumbnail()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(2.0f, 5.0f));

		// Re-checked after the wait, because the recording may have stopped or a thumbnail may
		// already have been taken.
		if(currentlyRecording && !tookThumbnailThisRecording)
		{
			Debug.Log ("Took random thumbnail");
			RetrieveThumbnail();
		}
	}
 
    public void StopRecording()
    {
        if(!isRecordingEnabled)
        {
            Debug.Log("Recording is not enabled");
            return;
        }

        if(!currentlyRecording)
        {
            Debug.Log("Tried to stop a recording while not recording");
            return;
        }

        // The stop is delayed until Everyplay confirms the thumbnail, so each recording ends with
        // one.
        if(!tookThumbnailThisRecording)
        {
            Debug.Log ("Took stop thumbnail");
           RetrieveThumbnail();
           StartCoroutine(WaitThenStop());
        }
        else
        {
            Everyplay.StopRecording();
        }
    }

    IEnumerator WaitThenStop()
    {
        while(!confirmedThumbnailThisRecording)
        {
            yield return null;
        }

        Everyplay.StopRecording();
    }

    public void RetrieveThumbnail()
    {
        StartCoroutine(RetrieveThumbnailCo());
    }

    private IEnumerator RetrieveThumbnailCo()
    {
        bool gotThumbnail = false;

        // The callback sets the captured local gotThumbnail, which the loop below polls once per
        // frame.
        arCamera.TakeThumbnailOnPostRender(tmpThumbnailBig, 
        (Texture2D texture) =>
        {
            Debug.Log ("took the thumbnail now what");
            tmpThumbnailBig = texture;
            gotThumbnail = true;
        });

        while(!gotThumbnail)
        {
            Debug.Log("no thumbnail yet");
            yield return null;
        }

        // Apply uploads the pixel changes to the GPU before Everyplay reads the texture.
        tmpThumbnailBig.Apply();

        Everyplay.SetThumbnailTargetTexture (tmpThumbnailBig);
        Everyplay.TakeThumbnail ();
        // Set only after the capture finishes, so a stop during capture sees it still false.
        tookThumbnailThisRecording = true;
    }

    public void PlayLastRecording()
    {
        PlayFullScreenVideo(FindLastRecordingPath());
    }

    public void PlayFullScreenVideo(string path)
    {
        if(!string.IsNullOrEmpty(path))
        {
            Debug.Log("playing full screen movie: " + path);
            // The path gets a file URL prefix. An empty path plays nothing.
            Handheld.PlayFullScreenMovie( "file:///" + path, UnityEngine.Color.black, FullScreenMovieControlMode.Full);
        }
    }

    public string FindLastRecordingPath()
    {
        Debug.Log("Temporary cache path: " + Application.temporaryCachePath);
        
        // path is Documents/Everyplay, but perm. root by iOS
        string rootPath = Application.temporaryCachePath;
        
        // slow but works. can't store in string because the temp filename changes each run
        rootPath = rootPath.Replace("/Library/Caches", "/tmp/Everyplay/session/");
        
        // Searches all subfolders and returns the first match GetFiles lists. If there is none, it
        // returns an empty string, which PlayFullScreenVideo ignores.
        string[] files = Directory.GetFiles(rootPath, "*.mp4", SearchOption.AllDirectories);

        if(files.Length > 0)
        {
            Debug.Log("Found file: " + files[0]);
            return files[0];
        }

        Debug.Log("Couldn't find file");
        return string.Empty;
    }

    private void ThumbnailTextureReady(Texture2D thumbnailBig, bool portrait)
    {
        StartCoroutine(WaitForRecordingStopThenSaveVideo(thumbnailBig, portrait));
       
        Debug.Log ("======= saving video ========");
        // Releases WaitThenStop. The save coroutine itself waits for the recording to stop.
        confirmedThumbnailThisRecording = true;
    }

    public void RecordingStartedDelegate()
    {
        // The event fires before the flag is set, so listeners still read currentlyRecording as
        // false.
        Evt_OnRecordingStart();
        currentlyRecording = true;

        StartCoroutine(TakeRandomThumbnail());
    }

    public void RecordingStoppedDelegate()
    {
        Evt_OnRecordingStop();

        
        Service<AudioService>.I.PlayStopRecordingSound();

        // Clearing currentlyRecording here lets WaitForRecordingStopThenSaveVideo go on, and
        // readies the flags for the next recording.
        resetFlags();
    }

    IEnumerator WaitForRecordingStopThenSaveVideo(Texture2D thumbnailBig, bool portrait)
    {
        Debug.Log ("========= got texture ========");

        while(currentlyRecording)
        {
            yield return null;
        }
        
        // The full image is encoded at JPEG quality 40. The scaled copy is encoded at 60. On a
        // 1920 by 1080 screen the copy is 384 by 216.
        byte[] imgData = thumbnailBig.EncodeToJPG(40);
       
        GpuTextureScale.scale(thumbnailBig, tmpThumbnailSmall.width, tmpThumbnailSmall.height, FilterMode.Bilinear, tmpThumbnailSmall);
        byte[] thumbnailData = tmpThumbnailSmall.EncodeToJPG(60);
        Debug.Log ("========= stopped recording so saving texture ==========");

        // The small thumbnail's bytes are passed first and the full image's bytes second.
        MySingleton<GUIController>.instance.mediaGallery.SaveLastRecordingToGallery(thumbnailData,imgData);
    }

    /// <summary>
    /// Cleared the first time SetRecordingEnabled gets past its early return, so the memory check
    /// runs only once.
    /// </summary>
    bool firstRun = true;

    private void InitThumbnailTexture()
    {
        tmpThumbnailBig = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tmpThumbnailSmall = new Texture2D(Mathf.RoundToInt(Screen.width/5f), Mathf.RoundToInt(Screen.height/5f), TextureFormat.RGB24, false);
    }

    public bool IsReadyForRecording()
    {
        // True only while recording is enabled and Everyplay itself is ready.
        return isRecordingEnabled && Everyplay.IsReadyForRecording();
    }

    public bool IsRecordingEnabled()
    {
        return isRecordingEnabled;
    }

}
