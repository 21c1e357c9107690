/*
 * Forwards each playback command to every IAnimatorController in animators, in list order.
 * PlayAnimations and ResumeAnimations both end in ResumeAnimations.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatorManager : MonoBehaviour 
{
    public List<IAnimatorController> animators;
    public List<Billboard> billboards;

    public void PlayAnimations()
    {
        ApplyToAllAnimations((anim) => {anim.ResumeAnimations();});
    }

    public void StopAnimations()
    {
        ApplyToAllAnimations((anim) => {anim.StopAnimations();});
    }

    public void ResumeAnimations()
    {
        ApplyToAllAnimations((anim) => 
        {
            anim.ResumeAnimations();
        });
    }

    public void PauseAnimations()
    {
        ApplyToAllAnimations((anim) => {anim.PauseAnimations();});
    }

    public void StopAudio()
    {
        ApplyToAllAnimations((anim) => {anim.StopAudios();});
    }
    
    /// <summary>
    /// Runs the action on each entry; a null list throws.
    /// </summary>
    public void ApplyToAllAnimations(System.Action<IAnimatorController> functionToApply)
    {
        for (int i = 0; i < animators.Count; ++i)
        {
            functionToApply(animators[i]);
        }
    }
}
