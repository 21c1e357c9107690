/*
 * Animation-event handlers for the Batman model that show and hide rope and batarang props, and
 * that switch the PauseAnimator's audio around the bat-signal entry. Every audio call needs a
 * PauseAnimator on the same GameObject.
 */
using UnityEngine;

public class BatmanEffects : MonoBehaviour
{
    public GameObject[] ropeBits;
    public GameObject batarangLeft;
    public GameObject batarangRight;

    public GameObject[] batSignalOffItems;

    public void AnimEvent_HideRope()
    {
        foreach (var item in ropeBits)
        {
            item.SetActive(false);
        }
    }

    public void AnimEvent_ShowRope()
    {
        foreach (var item in ropeBits)
        {
            item.SetActive(true);
        }
    }
    
    public void AnimEvent_HideBatarangLeft()
    {
        batarangLeft.SetActive(false);
    }

    public void AnimEvent_ShowBatarangLeft()
    {
        batarangLeft.SetActive(true);
    }

    public void AnimEvent_HideBatarangRight()
    {
        batarangRight.SetActive(false);
    }

    public void AnimEvent_ShowBatarangRight()
    {
        batarangRight.SetActive(true);
    }


    /// <summary>
    /// Hides both batarangs and the rope; the bat-signal items are left as they are.
    /// </summary>
    public void AnimEvent_HideAll()
    {
        AnimEvent_HideBatarangLeft();
        AnimEvent_HideBatarangRight();
        AnimEvent_HideRope();
    }

    /// <summary>
    /// Hides the rope, points myAudio at enterAudio, and silences and stops both the idle and enter
    /// sources, so nothing plays during the entry.
    /// </summary>
    public void AnimEvent_StartBatSignalEnter()
    {
        foreach (var item in ropeBits)
        {
            item.SetActive(false);
        }

        this.GetComponent<PauseAnimator>().myAudio = this.GetComponent<PauseAnimator>().enterAudio;
        this.GetComponent<PauseAnimator>().idleAudio.volume = 0;
        this.GetComponent<PauseAnimator>().idleAudio.Stop();
        this.GetComponent<PauseAnimator>().enterAudio.volume = 0;
        this.GetComponent<PauseAnimator>().enterAudio.Stop();
    }

    public void AnimEvent_EndBatSignalEnter()
    {
        foreach (var item in ropeBits)
        {
            item.SetActive(true);
        }

        // Volumes go back to 1 before PlayEnterSound, because at the volume 0 left by the start
        // event the sound would be silent.
        this.GetComponent<PauseAnimator>().idleAudio.volume = 1;
        this.GetComponent<PauseAnimator>().enterAudio.volume = 1;
        this.GetComponent<PauseAnimator>().PlayEnterSound();
    }


}
