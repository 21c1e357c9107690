/*
 * Fades a reticle frame in and out, and the first time it is shown fades in a rotate icon for
 * three seconds before the frame, storing in PlayerPrefs that the icon has been seen. Fading out
 * can also fire the swirl animation, after the frame's fade time when the frame is active or at
 * once otherwise.
 */
using UnityEngine;
using System.Collections;

public class ReticleView : MonoBehaviour {

    public GhostView frame;
    public GhostView rotateIcon;
    public Animator SwirlAnim;
    private bool visible = false;
    private bool hasSeenRotateIcon = false;

    public void Start() {
        // Reads 1 once WaitThenFadeRotateIcon has finished, so the icon keeps being shown until
        // one full wait completes.
        hasSeenRotateIcon = PlayerPrefs.GetInt("hasSeenRotateIcon", 0) == 1;
    }

    public void TriggerFadeIn() {
        if (this.gameObject.activeInHierarchy) {
            visible = true;
            if (!hasSeenRotateIcon) {
                rotateIcon.TriggerFadeIn();
                StartCoroutine(WaitThenFadeRotateIcon());
            } else {
                frame.TriggerFadeIn();
            }
        }
    }

    public IEnumerator WaitThenFadeRotateIcon() {
        yield return new WaitForSeconds(3f);
        rotateIcon.TriggerFadeOut();
        yield return new WaitForSeconds(rotateIcon.FadeTime);
        hasSeenRotateIcon = true;
        PlayerPrefs.SetInt("hasSeenRotateIcon", 1);
        PlayerPrefs.Save();
        // visible is rechecked because TriggerFadeOut may have run during the waits, in which case
        // the frame stays hidden.
        if (visible) {
            frame.TriggerFadeIn();
        }
    }

    public void TriggerFadeOut(bool playSwirl) {
        if (this.gameObject.activeInHierarchy) {
            visible = false;
            rotateIcon.TriggerFadeOut();
        }
        // When the frame is inactive there is no fade to wait for, so the swirl triggers at once.
        if (frame.gameObject.activeInHierarchy) {
            frame.TriggerFadeOut();
            if (playSwirl) {
                StartCoroutine(WaitThenPlaySwirlAnim());
            }
        } else if (playSwirl) {
            SwirlAnim.SetTrigger("DoAnim");
        }
    }

    public void HideRotate() {
        rotateIcon.GetComponent<UnityEngine.UI.Image>().enabled = false;
    }

    public IEnumerator WaitThenPlaySwirlAnim() {
        yield return new WaitForSeconds(frame.FadeTime);
        SwirlAnim.SetTrigger("DoAnim");
    }
}
