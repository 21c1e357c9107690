/*
 * Sword tornado event handlers play the tornado particles and the voice clip on layer 1, and add
 * the main clip on layer 0 at animation start.
 */
using UnityEngine;

public class SwordTornadoController : NexoPowerController {

    public void AnimEvent_PlayTornado() {
        particleController.Play("tornado");
    }

    public void AnimEvent_PlayPowerSound() {
        audioController.PlayClipOnLayer(1, "sword-tornado-vo");
    }

    public override void AnimEvent_StartedAnimation() {
        base.AnimEvent_StartedAnimation();
        audioController.PlayClipOnLayer(0, "Nexo_Sword Tornado_dlb_01");
    }
}
