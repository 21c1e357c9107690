/*
 * Drives a character's enter and idle audio alongside the base animator controls, keeping myAudio
 * pointed at whichever clip is current. PlayEnterSound and PlayIdleSound switch clips, stop the
 * other one and tell the AR photo controller that idling ended or began; StopAudios resets to the
 * enter clip and also reports that idling ended. Pausing records both playback times, and resuming
 * plays myAudio only when it isn't already playing.
 */
using UnityEngine;

public class PauseAnimator : AnimatorController {

    public AudioSource enterAudio;
    public AudioSource idleAudio;
    public float enterAudioTime;
    public float idleAudioTime;
    public bool isIdling;

    public override void StopAnimations() {
        base.StopAnimations();
        enterAudio.Stop();
        idleAudio.Stop();
        isIdling = false;
    }

    /// <summary>
    /// Unlike the other overrides, this does not call the base method; it fetches the Animator
    /// again and sets its speed back to 1 itself.
    /// </summary>
    public override void ResumeAnimations() {
        Debug.LogWarning(this.name + " Resuming");
        anim = GetComponent<Animator>();
        if (anim != null) {
            anim.speed = 1f;
        } else {
            Debug.LogError("Tried to resume an animation without an animator component");
        }
        currentState = State.Playing;
        if (myAudio == null) {
            // play enter clip by default
            myAudio = enterAudio;
        }
        if (!myAudio.isPlaying) {
            myAudio.Play();
        }
    }

    public override void PauseAnimations() {
        base.PauseAnimations();
        enterAudio.Pause();
        idleAudio.Pause();
        if (myAudio != null) {
            myAudio.Pause();
        }
        // Read after pausing, so each field holds where its source stopped; the play and stop
        // methods reset them to zero.
        enterAudioTime = enterAudio.time;
        idleAudioTime = idleAudio.time;
    }

    public void PlayEnterSound() {
        Debug.LogWarning(this.name + " playing enter");
        myAudio = enterAudio;
        myAudio.Play();
        idleAudio.Stop();
        enterAudio.time = 0f;
        idleAudioTime = 0f;
        isIdling = false;
        MySingleton<MasterController>.instance.arPhotoController.CharacterAnimationExitedIdle();
    }

    public void PlayIdleSound() {
        Debug.LogWarning(this.name + " playing idle");
        myAudio = idleAudio;
        myAudio.Play();
        enterAudio.Stop();
        enterAudioTime = 0f;
        idleAudioTime = 0f;
        isIdling = true;
        MySingleton<MasterController>.instance.arPhotoController.CharacterAnimationStartedIdle();
    }

    public override void StopAudios() {
        base.StopAudios();
        enterAudio.Stop();
        idleAudio.Stop();
        enterAudioTime = 0f;
        idleAudioTime = 0f;
        myAudio = enterAudio;
        isIdling = false;
        MySingleton<MasterController>.instance.arPhotoController.CharacterAnimationExitedIdle();
    }
}
