/*
 * Base for the power animations: it adds a shared NexoCommonEffects to each pause, resume, stop
 * and reset of the minifig controller, and exposes event handlers that forward timed cues to its
 * sounds and shield view. Awake registers the power's particle keys so the particle controller's
 * index-based group operations cover them.
 */
using UnityEngine;


public class NexoPowerController : MinifigController {


    public NexoCommonEffects CommonEffects;
    public string[] PowerEffectKeys;


    protected void Awake() {
        // A null key array leaves registration empty; a duplicate key is added twice, so its group
        // receives each group call twice.
        if(PowerEffectKeys == null)
            return;
        foreach(var key in PowerEffectKeys) {
            particleController.AddParticleKey(key);
        }
    }

    public override void ResumeAnimations() {
        base.ResumeAnimations();
        this.CommonEffects.Resume();
    }

    public override void PauseAnimations() {
        base.PauseAnimations();
        CommonEffects.Pause();
    }

    public override void StopAnimations() {
        base.StopAnimations();
        CommonEffects.Stop();
    }

    /// <summary>
    /// Reset also marks the minifig hidden; AnimEvent_StartedAnimation turns the renderers and the
    /// flag back on.
    /// </summary>
    public override void ResetAnimations() {
        base.ResetAnimations();
        CommonEffects.Stop();
        this.MinifigVisible = false;
    }


    public virtual void AnimEvent_StartedAnimation() {
        SetRenderersEnabled(true);
        this.MinifigVisible = true;
    }

    public virtual void AnimEvent_FinishedAnimation() {
        FinishedPoseLoop();
    }

    public virtual void AnimEvent_PlayMerlockSound() {
        CommonEffects.PlayPowerUp();
    }

    public virtual void AnimEvent_PlayDownloadSound() {
        CommonEffects.PlayShieldDownload();
    }

    public virtual void AnimEvent_PlayDownloadedSound() {
        CommonEffects.PlayShieldDownloaded();
    }

    public virtual void AnimEvent_PlayShieldEffect() {
        CommonEffects.ShieldView.Play();
    }

    public virtual void AnimEvent_StartFlashingShield() {
        CommonEffects.ShieldView.StartFlashing();
    }

    public virtual void AnimEvent_StopShieldEffect() {
        CommonEffects.ShieldView.Stop();
    }

    public virtual void AnimEvent_StartedBeckon() {
        StartedBeckon();
    }

    public override TakePosterPhotoGUIController GetController() {
        return MySingleton<GUIController>.instance.nexoGuiController;
    }

}
