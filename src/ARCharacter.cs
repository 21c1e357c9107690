/*
 * Runs the lifecycle of a tracked AR character. Tracking found loads the bundle through
 * ARAssetLoader if needed, with OnTrackingFound as the completion callback, so the method runs
 * again once loading ends. needsToResetAnimation decides whether the next find replays the
 * entrance and raises StartEvent, or resumes and raises ResumeEvent. Tracking lost pauses and
 * records the time; Update later raises StopEvent. While the loader has nothing loaded, Stop,
 * Pause and Resume do nothing. The download helpers delegate to the ARAssetDownload component on
 * scrollAsset.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ARCharacter : MonoBehaviour 
{
    [HideInInspector] public bool needsToResetAnimation = true;
    public float TimeUntilReset = 5;
    public SelectableAsset scrollAsset;
    [HideInInspector] public TakePosterPhotoGUIController GuiController;
    public bool PreventCharacterSelection = false;
    [HideInInspector] public AnimatorController animController;
    [HideInInspector] public Animator animator;

    private ARAssetLoader _loader;

    public ARAssetLoader loader
    {
        get 
        {
            if (_loader == null)
                _loader = GetComponent<ARAssetLoader>();
                
            return _loader;
        }
    }

    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public event System.Action StartEvent = delegate {};
    public event System.Action StopEvent = delegate {};
    public event System.Action ResumeEvent = delegate {};
    public event System.Action PauseEvent = delegate {};

    public bool hasBeenSeen = false;
    void Start()
    {
        // When the application pauses, Reset sets the flag, so the next tracking find replays the
        // entrance.
        MySingleton<MasterController>.instance.Evt_OnApplicationPaused += HandleEvt_OnApplicationPaused;
    }

    public bool HasBeenSeen()
    {
        // PreventCharacterSelection forces false whatever hasBeenSeen holds.
        return (PreventCharacterSelection) ? false : hasBeenSeen;
    }

    public void StartedTimer()
    {
        animController.StartedTimer();
    }

    public void StartPosing()
    {
        animator.SetTrigger("StartPoses");
    }
    
    private bool tracked = false;
    public void OnTrackingFound()
    {       
        // Load returns without calling back if the bundle is not on disk or is already loading, so
        // the character stays hidden in that case.
        if (loader != null && !loader.IsLoaded())
        {
            loader.Load(OnTrackingFound);
            return;
        }

        gameObject.SetActive(true);

        if (needsToResetAnimation)
        {
            animController.ResetAnimations();
            animator.SetTrigger("Enter"); 
            // The flag is cleared at the end of this frame, so until then it still reads true, and
            // the photo and play buttons stay hidden.
            StartCoroutine(SetResetAnimation(false));
            numberOfLoops = 0;
            StartEvent();
        }
        else
        {
            ResumeEvent();
        }

        // Runs in both branches, so animation always resumes on a find.
        animController.ResumeAnimations();
        tracked = true;
    }

	public IEnumerator SetResetAnimation(bool yesno)
	{
		yield return new WaitForEndOfFrame();
		needsToResetAnimation = yesno;
	}

    /// <summary>
    /// Real time of the last loss. For example, lost at 100 s with TimeUntilReset 5, Update raises
    /// StopEvent on the first frame after 105 s.
    /// </summary>
    private float lostTime = 0;
    public void Update()
    {
        // Fires StopEvent once when lost past TimeUntilReset; the reset flag then holds it off.
        if(!tracked && !needsToResetAnimation && (Time.realtimeSinceStartup - lostTime)  > TimeUntilReset)
        {
            needsToResetAnimation = true;
            StopEvent();
        }
    }

    public void OnTrackingLost(bool foundAnotherTarget = false)
    {
        // Switching to another target hides the character, marks it for a fresh entrance and
        // unloads the bundle, skipping the pause path. Without a loader it falls through to the
        // normal loss handling.
        if (foundAnotherTarget)
        {
            gameObject.SetActive(false);
            needsToResetAnimation = true;

            if (loader != null)
            {
                loader.Unload();
                return;
            }
        }
        
        // Repeated losses while untracked neither pause again nor move lostTime.
        if (!tracked)
            return;
            
        Pause();

        lostTime = Time.realtimeSinceStartup;
        tracked = false;
    }

    public bool IsIdling()
    {
        return false;
    }

    public bool ShouldShowPhotoButton()
    {
        // Both buttons stay hidden while an entrance is pending.
        return animController != null && animController.ShouldShowPhotoButton() && !needsToResetAnimation;
    }
    
    public bool ShouldShowPlayButton()
    {
        return animController != null && animController.ShouldShowPlayButton() && !needsToResetAnimation;
    }

	public void Reset() {
		needsToResetAnimation = true;
	}

    public void Stop()
    {
        if (loader != null && !loader.IsLoaded())
            return;
            
        needsToResetAnimation = true;    
        animController.StopAnimations();
        StopEvent();
    }

    public void Pause()
    {
        if (loader != null && !loader.IsLoaded())
            return;
            
        animController.PauseAnimations();
        PauseEvent();
    }

    public void Resume()
    {
        if (loader != null && !loader.IsLoaded())
            return;
            
        animController.ResumeAnimations();
        ResumeEvent();
    }

    public void MarkAsSeen()
    {
        hasBeenSeen = true;
    }
    
    int numberOfLoops = 0;
    public void FinishedPoseLoop()
    {
        // OnTrackingFound resets numberOfLoops to 0 and it only grows. Each call here tears the
        // character down via OnTrackingLost(true), then opens character selection.
        if (numberOfLoops >= 0)
        {
            OnTrackingLost(true);
            GuiController.OpenCharacterSelection(this);
        }
        numberOfLoops++;
    }

    public void LoadSelectableCharacter()
    {
        if (scrollAsset != null)
        {
            scrollAsset.Load();
        }
    }

    public void UnloadSelectableCharacter()
    {
        if (scrollAsset != null)
        {
            scrollAsset.Unload();
        }
    }

    public virtual bool IsDownloaded()
    {
        // Returns false for bundles shipped with the app, with no loader, or when scrollAsset has
        // no ARAssetDownload.
        if (loader != null && !loader.BundledWithApp)
        {
            var download = scrollAsset.GetComponent<ARAssetDownload>();
            if (download != null)
                return download.IsDownloaded();
        }

        return false;
    }

    public virtual void DeleteDownload()
    {
        if (loader != null && !loader.BundledWithApp)
        {
            var download = scrollAsset.GetComponent<ARAssetDownload>();
            if (download != null)
            {
                // The download is cancelled in both cases, but the bundle is deleted and the asset
                // marked not downloaded only when it was already downloaded.
                if (download.IsDownloaded())
                {
                    download.CancelDownload();
                    loader.DeleteBundle();
                    scrollAsset.SetDownloaded(false);
                }
                else
                {
                    download.CancelDownload();
                }
            }
        }
    }

    private void HandleEvt_OnApplicationPaused(bool yesNo)
    {
        if (yesNo)
            Reset();
    }
}
