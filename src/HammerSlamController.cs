/*
 * Hammer slam event handlers play the full and voice clips on audio layers 0 and 1, and start,
 * stop or pick numbered particle effects by key.
 */
using UnityEngine;

public class HammerSlamController : NexoPowerController {


    public void AnimEvent_PlayHammerClip() {
        audioController.PlayClipOnLayer(0, "Hammer-Slam-Full");
    }

    public void AnimEvent_PlayPowerSound() {
        audioController.PlayClipOnLayer(1, "hammer-slam-vo");
    }

    public void AnimEvent_PlayNexoCubicles() {
        particleController.Play("nexocubes");
    }

    public void AnimEvent_StopNexoCubicles() {
        particleController.StopEmit("nexocubes");
    }

    public void AnimEvent_GlobImpact(int num) {
        particleController.Play("GlobImpact-"+num);
    }

}
