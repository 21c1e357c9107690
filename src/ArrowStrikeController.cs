/*
 * Arrow strike event handlers play the voice clip on audio layer 1, the full clip on layer 0, and
 * per-arrow impact particles picked by index.
 */
using UnityEngine;

public class ArrowStrikeController : NexoPowerController {


    public void AnimEvent_PlayPowerSound() {
        audioController.PlayClipOnLayer(1, "arrow-strike-vo");
    }

    public void AnimEvent_PlayArrowClip() {
        audioController.PlayClipOnLayer(0, "Arrow-Strike-Full");
    }

    public void AnimEvent_ArrowImpact(int arrowIdx) {
        particleController.Play("arrow-"+arrowIdx);
    }
}
