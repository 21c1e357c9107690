/*
 * Tracks one asset's native download and install and mirrors it in a DownloadView. Start either
 * shows a settled status or resumes polling, and the button handlers start, restart, install or
 * cancel a transfer. CheckDownloadStatus runs on the shared CoroutineService as a per-frame poll
 * through the queued, downloading and installing stages. The CheckingDownloadStatus flag is the
 * shared state: while a poll runs it owns the GUI updates, and otherwise Update refreshes the view
 * every frame. Every status change passes through SetGuiToCurrentStatus, which also caches
 * downloadStatus for StartDownloadIfAble. When installation completes, Evt_DownloadFinished fires
 * and the asset is told.
 */
using System;
using System.Collections;
using UnityEngine;

public class ARAssetDownload : MonoBehaviour
{
    #region Public Properties
    public ARAssetLoader loader;
    public SelectableAsset asset;
    public DownloadView view;
    public bool log;

    [HideInInspector]
    public NativeDownload.Status downloadStatus;
    #endregion

    #region Events
    public event Action Evt_DownloadFinished = delegate { };
    #endregion

    #region Private Members
    /// <summary>
    /// Keeps the running poll so it can be stopped on the same CoroutineService that started it.
    /// </summary>
    IEnumerator DownloadCoroutine;
    /// <summary>
    /// True while CheckDownloadStatus or SpoofDownloadStatus is running. It suppresses Update's
    /// per-frame refresh and blocks StartDownloadIfAble.
    /// </summary>
    bool CheckingDownloadStatus;
    #endregion

    #region Lifecycle
    public void Start()
    {
        // A bundled asset has no native download, so nothing is shown or polled here.
        if (!loader.BundledWithApp)
        {
            NativeDownload.Status status = NativeDownload.GetStatus (loader.GetAssetUrl());
            // Settled states only need to be displayed. Any other state, such as Queued,
            // Downloading or Installing, means a transfer is in flight, so polling resumes.
            if (status == NativeDownload.Status.None ||
                status == NativeDownload.Status.Downloaded ||
                status == NativeDownload.Status.Installed) {
                SetGuiToCurrentStatus(status, loader.GetAssetUrl());
            } else {
                DownloadCoroutine = CheckDownloadStatus (loader.GetAssetUrl ());
                Service<CoroutineService>.I.StartCoroutine (DownloadCoroutine);
            }
        }
    }

    public bool IsDownloaded()
    {
       
        // Returns false when loader is null or the asset is bundled. A Downloaded asset counts
        // even before it is installed.
        if (loader != null && !loader.BundledWithApp)
        {
            NativeDownload.Status nativeStatus = NativeDownload.GetStatus(loader.GetAssetUrl());
            return (nativeStatus == NativeDownload.Status.Installed ||
                    nativeStatus == NativeDownload.Status.Downloaded);
        }

        return false;
    }

    public void PressedDownload ()
    {
        StartDownloadIfAble();
    }

    public void PressedInstall ()
    {
        NativeDownload.StartInstall (loader.GetAssetUrl ());
        // The download's poll may still be waiting for Installed; two polls would report it twice.
        if (DownloadCoroutine != null) {
            Service<CoroutineService>.I.StopCoroutine(DownloadCoroutine);
        }
        // A fresh poll follows the install from its current status until it reaches Installed.
        DownloadCoroutine = CheckDownloadStatus (loader.GetAssetUrl ());
        Service<CoroutineService>.I.StartCoroutine (DownloadCoroutine);
    }

    public void PressedRestart ()
    {
        StartDownload ();
    }

    public void PressedCancel()
    {
        // Marks the view as user-cancelled before the state is reset.
        view.hasCanceled = true;
        CancelDownload ();
    }

    public void CancelDownload()
    {
        downloadStatus = NativeDownload.GetStatus(loader.GetAssetUrl());

        // Transfers that are finished or already installing are left alone, so only the other
        // in-flight states reach the native cancel.
        if (downloadStatus == NativeDownload.Status.None ||
            downloadStatus == NativeDownload.Status.Installed ||
            downloadStatus == NativeDownload.Status.Downloaded ||
            downloadStatus == NativeDownload.Status.Installing) {
            return;
        }

        NativeDownload.CancelDownload(loader.GetAssetUrl());

        if (DownloadCoroutine != null) {
            Service<CoroutineService>.I.StopCoroutine(DownloadCoroutine);
            DownloadCoroutine = null;
        }

        // Clearing the flag hands GUI refreshes back to Update. The view is forced to None at once
        // instead of waiting for the native status to change.
        CheckingDownloadStatus = false;
        SetGuiToCurrentStatus(NativeDownload.Status.None, NativeDownload.GetProgress(loader.GetAssetUrl()));
    }

    // This method allows us to kickstart a download if it isn't running yet
    // but not interrogate it if it is 
    public void StartDownloadIfAble ()
    {
        // Uses the cached status, so a transfer the view already shows as active, or one under a
        // running poll, is not started again.
        if (downloadStatus == NativeDownload.Status.None && !CheckingDownloadStatus )
        {
            StartDownload ();
        }
    }

    /// <summary>
    /// Returns false without starting when there is no network or when IsSpaceAvailable rejects 250
    /// * 1024 * 1024 = 262,144,000. Otherwise it starts the native transfer and polls it at once.
    /// </summary>
    public bool StartDownload()
    {
        // Before we attempt download, check for network connection OR if there is enough disk space
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup (PopupGUIController.PopupType.NoInternetError);
            return false;
        }
        else if (!NativeDownload.IsSpaceAvailable (250 * 1024 * 1024))
        {
            MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup (PopupGUIController.PopupType.MemoryFullError);
            return false;
        }
        else
        {
            NativeDownload.StartDownload (loader.GetAssetUrl (), "downloading", "finished");
            DownloadCoroutine = CheckDownloadStatus (loader.GetAssetUrl ());
            Service<CoroutineService>.I.StartCoroutine (DownloadCoroutine);
            return true;
        }
    }

    public void Update()
    {
        // We only want to check download on asset if it's not already being checked
        if (!CheckingDownloadStatus)
        {
            // Passes the default alertMinifig of true, so outside a poll the asset's downloaded
            // flag follows the native status each frame.
            SetGuiToCurrentStatus(NativeDownload.GetStatus(loader.GetAssetUrl()), loader.GetAssetUrl());
        }
    }

    /// <summary>
    /// Checks the download status.
    /// </summary>
    /// <param name="url">URL.</param>
    public IEnumerator CheckDownloadStatus(string url)
    {
        // Set first so that Update stops refreshing the view while this poll runs.
        CheckingDownloadStatus = true;

        NativeDownload.Status status = NativeDownload.GetStatus(url);
        // Gives the native side about 1.2 seconds of frame time to move past None or Queued. After
        // that the loop ends anyway, and the checks below decide the outcome.
        float timeout = 1.2f;
        // give the native download a short time to actually get going
        while (true)
        {
            timeout -= Time.deltaTime;
            status = NativeDownload.GetStatus(url);
            if (status == NativeDownload.Status.Downloading ||
                status == NativeDownload.Status.Downloaded ||
                status == NativeDownload.Status.Installing ||
                status == NativeDownload.Status.Installed ||
                timeout < 0f)
            {
                break;
            }
            yield return null;
        }

        status = NativeDownload.GetStatus(url);
        bool startedDownloading = false;
        // Runs once per frame while the transfer is queued or active, pushing progress to the view
        // without touching the asset's flag.
        while (status == NativeDownload.Status.Queued ||
               status == NativeDownload.Status.Downloading)
        {
            status = NativeDownload.GetStatus(url);
            SetGuiToCurrentStatus(status, url, false);
            startedDownloading = true;
            if (startedDownloading && CheckingDownloadStatus &&
                Application.internetReachability == NetworkReachability.NotReachable)
            {
                // With no network during an active transfer, the native session is reset, and this
                // repeats each frame until reachability returns or the status leaves this loop.
                NativeDownload.ResetSession();
            }
            yield return null;
        }

        status = NativeDownload.GetStatus(url);
        // None here means the transfer ended without a file. If the loop above never ran, it is
        // reported as no internet; otherwise it is reported as an interruption.
        if (status == NativeDownload.Status.None)
        {
            PopupGUIController.PopupType popup = PopupGUIController.PopupType.DownloadInterrupted;
            if (!startedDownloading)
            {
                popup = PopupGUIController.PopupType.NoInternetError;
            }

            MySingleton<GUIController>.instance.popupGUIControler.DisplayPopup(popup);
            // Marking the view cancelled and clearing the flag returns GUI control to Update.
            view.hasCanceled = true;
            SetGuiToCurrentStatus (status, url, false);
            CheckingDownloadStatus = false;
            yield break;
        }


        // Waits through Downloaded and Installing; Installed ends the poll, as does None once the
        // install failed or the download was deleted.
        while (status != NativeDownload.Status.Installed)
        {
            status = NativeDownload.GetStatus(url);
            SetGuiToCurrentStatus(status, url, false);
            if (status == NativeDownload.Status.None)
            {
                CheckingDownloadStatus = false;
                yield break;
            }
            yield return null;
        }
                
        // A final refresh so the view shows Installed before any listener is notified.
        status = NativeDownload.GetStatus (url);
        SetGuiToCurrentStatus (status, url, false);

        // Cleared before the event fires, so handlers already see the poll as finished.
        CheckingDownloadStatus = false;
        Evt_DownloadFinished ();

        if (asset != null)
        {
            asset.FinishedDownloading ();
        }
    }

    private void SetGuiToCurrentStatus(NativeDownload.Status status, string url, bool alertMinifig = true)
    {
        SetGuiToCurrentStatus(status, NativeDownload.GetProgress(url), alertMinifig);
    }

    /// <summary>
    /// With alertMinifig false the asset's downloaded flag is left untouched. The polls pass false,
    /// so that flag catches up on the first Update after a poll ends.
    /// </summary>
    private void SetGuiToCurrentStatus(NativeDownload.Status status, float progress, bool alertMinifig = true)
    {
        view.SetStatus(status, progress);

        if (alertMinifig && asset != null) {
            asset.SetDownloaded(status == NativeDownload.Status.Installed);
        }

        downloadStatus = status;

        if (log) {
            Debug.Log ("STATUS: " + status + ", " + alertMinifig);
        }
    }

    /// <summary>
    /// Spoofs the download status for testing without connection
    /// </summary>
    /// <param name="url">URL.</param>
    public IEnumerator SpoofDownloadStatus(string url)
    {
        // Plays a fake sequence without querying NativeDownload. Queued, Downloading and
        // Installing each step progress up by 0.05 per frame, about 20 frames each, with one
        // Downloaded frame in between. It then finishes like a real poll.
        CheckingDownloadStatus = true;
        NativeDownload.Status status = NativeDownload.Status.Queued;

        float progress = 0f;
        while (progress < 1f)
        {
            if (progress > 1f)
                progress = 1f;
            SetGuiToCurrentStatus (status, progress);
            progress += 0.05f;
            yield return null;
        }

        status = NativeDownload.Status.Downloading;

        progress = 0f;
        while (progress < 1f)
        {
            if (progress > 1f)
                progress = 1f;
            SetGuiToCurrentStatus (status, progress);
            progress += 0.05f;
            yield return null;
        }

        status = NativeDownload.Status.Downloaded;
        SetGuiToCurrentStatus (status, progress);

        yield return null;

        status = NativeDownload.Status.Installing;

        progress = 0f;
        while (progress < 1f)
        {
            if (progress > 1f)
                progress = 1f;
            SetGuiToCurrentStatus (status, progress);
            progress += 0.05f;
            yield return null;
        }

        status = NativeDownload.Status.Installed;
        // The final status is reported with alertMinifig false, as in the real poll's ending.
        SetGuiToCurrentStatus (status, progress, alertMinifig: false);

        CheckingDownloadStatus = false;
        Evt_DownloadFinished ();

        if (asset != null)
        {
            asset.FinishedDownloading ();
        }
    }
    #endregion
}
