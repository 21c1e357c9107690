/*
 * Base behaviour for an animated character. It holds one Animator, an optional AudioSource, a
 * play/stop/pause state, and which center button (play or photo) the GUI should show. Stop, pause
 * and resume change Animator.speed and make the matching change on the audio. Resume, and a
 * delayed coroutine started in Start, move the audio to the animator's position in its current
 * loop. Animation events call StartedBeckon and StartedTimer to set buttonState, which
 * ShouldShowPlayButton and ShouldShowPhotoButton report back. Subclasses extend stop, pause,
 * resume and reset, and reach the character through the parent transform.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AnimatorController : IAnimatorController {

	/// <summary>
	/// In this class it is set by StopAnimations, ResumeAnimations and PauseAnimations. The local
	/// of the same name in WaitThenSyncAudio is a separate variable.
	/// </summary>
	public State currentState;

    [HideInInspector]
    public bool isAudioPlaying;

    [HideInInspector]
    public AudioSource myAudio;

	/// <summary>
	/// Filled in OnEnable and fetched again by StopAnimations and ResumeAnimations. It is null when
	/// no Animator sits on this object.
	/// </summary>
	protected Animator anim;

    /// <summary>
    /// None after ResetAnimations, Play after StartedBeckon, Photo after StartedTimer.
    /// </summary>
    public enum ButtonState
    {
        None,
        Play,
        Photo
    };
    public ButtonState buttonState;

    void OnEnable()
    {
        this.anim = GetComponent<Animator>();
    }

    void Start()
    {
        // Runs once, five seconds after Start; the coroutine does not repeat.
        this.StartCoroutine(this.SyncAudioAtInterval(5.0f));
    }

    protected IEnumerator SyncAudioAtInterval(float time)
    {
        yield return new WaitForSeconds(time);
        this.SyncAudio(this.myAudio);
    }

    protected void SyncAudio(AudioSource source)
    {
        this.StartCoroutine(this.WaitThenSyncAudio(source));
    }

    protected IEnumerator WaitThenSyncAudio(AudioSource source)
    {
        yield return null; // one frame here allows animation controller to catch up
        
        if(source != null && anim != null)
        {
            AnimatorStateInfo currentState = anim.GetCurrentAnimatorStateInfo(0);
            // The integer part of normalizedTime counts completed loops, so % 1 keeps the fraction
            // of the current loop. For example, normalizedTime 2.4 on a 5 s state moves the audio
            // to 0.4 × 5 = 2 s.
            source.time = (currentState.normalizedTime % 1) * currentState.length;
        }
    }

    public enum State{
        Stopped,
        Playing,
        Paused
    };


    public override void StopAnimations()
    {
        anim = this.GetComponent<Animator>();
        if (anim != null)
        {
            // The Stop trigger goes to the state machine, and speed 0 freezes it until
            // ResumeAnimations restores speed 1.
            anim.SetTrigger("Stop");
            anim.speed = 0.0f;
        }
        else
        {

        }
        currentState = State.Stopped;

        if (myAudio != null)
        {
            myAudio.Stop();
            // Puts the clip back at its start for the next Play.
            myAudio.time = 0.0f;
        }
    }

    public override void ResumeAnimations()
    {
        anim = this.GetComponent<Animator>();
        if (anim != null)
        {
            anim.speed = 1.0f;
        }
        else
        {

        }
        currentState = State.Playing;

        if (myAudio != null)
        {
            // A clip that is already playing keeps running and is only resynced below.
            if(!myAudio.isPlaying)
            {
                myAudio.Play();
            }
            
            // One frame later, moves the audio to the animator's current loop position so sound
            // and motion line up after a pause or stop.
            this.SyncAudio(myAudio);
        }
    }

    public override void PauseAnimations()
    {
        // Uses a local Animator, so the anim field is left as it was.
        Animator anim = this.GetComponent<Animator>();
        if (anim != null)
        {
            anim.speed = 0.0f;
        }
        else
        {

        }
        currentState = State.Paused;

        if (myAudio != null)
        {
            myAudio.Pause();
        }
    }

    public virtual void ResetAnimations()
    {
        buttonState = ButtonState.None;
    }

    public override void StopAudios()
    {
        if (myAudio != null)
        {
            myAudio.Stop();
            myAudio.time = 0.0f;
        }
        myAudio = null;
    }

    public void StartedBeckon()
    {
        // Both buttons are hidden and recording is stopped before the center play button is shown.
        // buttonState becomes Play so that ShouldShowPlayButton reports it.
        ScanningOutlineController scanningOutlineController = GetController().GetComponent<ScanningOutlineController>();

        GetController().HideBothButtons();
        GetController().StopRecording(false);

        scanningOutlineController.ShowCenterButton(true, 0.25f, ScanningOutlineController.ButtonType.PLAY);
        this.buttonState = ButtonState.Play;
    }

    /// <summary>
    /// Virtual so subclasses can supply a different photo GUI controller; StartedBeckon reaches the
    /// GUI only through it.
    /// </summary>
    public virtual TakePosterPhotoGUIController GetController()
    {
        return MySingleton<GUIController>.instance.arPhotoGUIController;
    }

    public void StartedTimer()
    {
        buttonState = ButtonState.Photo;
    }

    public bool ShouldShowPhotoButton()
    {
        return buttonState == ButtonState.Photo;
    }

    public bool ShouldShowPlayButton()
    {
        return buttonState == ButtonState.Play;
    }

    public void PulseCameraButton()
    {
    }

    public void MarkAsSeen()
    {
        // Forwards to the ARCharacter on the parent transform, so this object must sit under one.
        transform.parent.GetComponent<ARCharacter>().MarkAsSeen();
    }

    public void FinishedPoseLoop()
    {
        transform.parent.GetComponent<ARCharacter>().FinishedPoseLoop();
    }

    public virtual void OnLoadedFromBundle()
    {

    }

}
