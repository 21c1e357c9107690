/*
 * Phoenix blaze event handlers play the effect clip on layer 0 with the nexobird particles, stop
 * their emission, and play the voice clip on layer 1.
 */
using UnityEngine;

public class PhoenixBlazeController : NexoPowerController {

    public void AnimEvent_PlayDragonEffect() {
        audioController.PlayClipOnLayer(0, "phoenixblaze");
        particleController.Play("nexobird");
    }

    public void AnimEvent_StopDragonEffect() {
        particleController.StopEmit("nexobird");
    }

    public void AnimEvent_PlayPowerSound() {
        audioController.PlayClipOnLayer(1, "phoenixblaze-vo");
    }
}
