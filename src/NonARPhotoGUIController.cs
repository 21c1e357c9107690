using System.Collections;
using UnityEngine;

public class NonARPhotoGUIController : TakePhotoGUIController {
    public Animator kidSiloutte;
    public Animator characterOverlayAnimator;

    public Transform character1;
    public Transform character2;

    public Transform currentCharacter;

    private Coroutine _transitionCoroutine = null;

    private Vector3 centerPosition = Vector3.zero;
    private Vector3 rightPosition = new Vector3( 1600, 0, 0);
    private Vector3 leftPosition = new Vector3( -1600, 0, 0);

    private void Start() {
        currentCharacter = character1;
        character2.localPosition = rightPosition;
        character1.localPosition = centerPosition;
    }

    public override void TransitionOff() {
        base.TransitionOff();
        cameraButton.transform.localScale = Vector3.zero;

        // Leaves only the current character active. GoRight and GoLeft reactivate both before
        // sliding.
        character1.gameObject.SetActive(currentCharacter == character1);
        character2.gameObject.SetActive(currentCharacter == character2);

        MySingleton<MasterController>.instance.copyrightController.Show(false);
    }

    public override void TransitionOn() {
        base.TransitionOn();

        // Starts a half-second scale tween toward zero with bounce-in easing; AfterAnimateOn then
        // grows the button to full scale.
        TweenScale tween = TweenScale.Begin(cameraButton, 0.5f, Vector3.zero);
        tween.method = UITweener.Method.BounceIn;

        MySingleton<MasterController>.instance.copyrightController.Show(currentCharacter == character2);
    }

    public override void AfterAnimateOn() {
        // After the base call, the bounce tween scales the button to 1 and then calls
        // PulseCameraButton on this object when it completes.
        base.AfterAnimateOn();

        // adding a bounce to the camera button.
        iTween.ScaleTo(cameraButton.gameObject, iTween.Hash("name", "BounceButton",
                                                            "scale", new Vector3(1f, 1f, 1f),
                                                            "islocal", true, 
                                                            "time", 0.25f, 
                                                            "easetype", easeType,
                                                            "oncompletetarget", this.gameObject,
                                                            "oncomplete", "PulseCameraButton"));

        MySingleton<MasterController>.instance.audioPlayer.PlayAudioClip(AudioPlayer.AudioClipName.CameraButtonAppear, true);
        // The flag defaults to 0, so the silhouette animation plays on each call until 1 has been
        // stored.
        if (PlayerPrefs.GetInt("hasSeenNonARSiloutte", 0) < 1) {
            kidSiloutte.Play("KidSiloutte");
            PlayerPrefs.SetInt("hasSeenNonARSiloutte", 1);
        }
    }

    public void RightCharacterBtnPressed() {
        // A non-null handle means a slide is running, and the coroutine clears it at its end, so
        // presses during the half-second slide are ignored.
        if (_transitionCoroutine != null) {
            return;
        }

        // Set before sliding: if character1 is current now, character2 becomes current after the
        // slide, so the overlay appears while it moves in.
        MySingleton<MasterController>.instance.copyrightController.Show(currentCharacter == character1);

        StopCoroutine(GoLeft());
        StopCoroutine(GoRight());

        _transitionCoroutine = StartCoroutine(GoRight());
    }

    public void LeftCharacterBtnPressed() {
        if (_transitionCoroutine != null) {
            return;
        }

        MySingleton<MasterController>.instance.copyrightController.Show(currentCharacter == character1);

        StopCoroutine(GoLeft());
        StopCoroutine(GoRight());

        _transitionCoroutine = StartCoroutine(GoLeft());
    }

    private IEnumerator GoRight() {
        character1.gameObject.SetActive(true);
        character2.gameObject.SetActive(true);

        // The current character leaves the centre for the right while the other enters from the
        // left. On the first frame the other character jumps to leftPosition wherever it was
        // parked.
        var otherCharacter = currentCharacter == character1 ? character2 : character1;
        var duration = .5f;
        var currentDuration = 0f;

        while ( currentDuration < duration ) {
            // The blend factor is elapsed time over duration. With a steady 0.1 s frame it runs 0,
            // 0.2, 0.4, 0.6, 0.8, and the loop ends before reaching 1, so positions are snapped
            // afterwards.
            currentCharacter.localPosition = Vector3.Lerp(centerPosition, rightPosition, ( currentDuration / duration));
            otherCharacter.localPosition = Vector3.Lerp(leftPosition, centerPosition, ( currentDuration / duration));

            currentDuration += Time.deltaTime;
            yield return null;
        }

        currentCharacter.localPosition = rightPosition;
        // Swaps which character is current, then snaps the new one exactly to the centre.
        currentCharacter = currentCharacter == character1 ? character2 : character1;
        MySingleton<MasterController>.instance.copyrightController.Show(currentCharacter == character2);

        currentCharacter.localPosition = centerPosition;
        _transitionCoroutine = null;
    }

    private IEnumerator GoLeft() {
        character1.gameObject.SetActive(true);
        character2.gameObject.SetActive(true);

        // Works like GoRight in mirror: the current character exits to the left and the other
        // enters from the right.
        var otherCharacter = currentCharacter == character1 ? character2 : character1;
        var duration = .5f;
        var currentDuration = 0f;

        while ( currentDuration < duration ) {
            currentCharacter.localPosition = Vector3.Lerp(centerPosition, leftPosition, ( currentDuration / duration));
            otherCharacter.localPosition = Vector3.Lerp(rightPosition, centerPosition, ( currentDuration / duration));

            currentDuration += Time.deltaTime;
            yield return null;
        }

        currentCharacter.localPosition = leftPosition;
        currentCharacter = currentCharacter == character1 ? character2 : character1;
        MySingleton<MasterController>.instance.copyrightController.Show(currentCharacter == character2);
        currentCharacter.localPosition = centerPosition;
        _transitionCoroutine = null;
    }
}
