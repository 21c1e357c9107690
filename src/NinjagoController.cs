/*
 * Animation events that start and stop emission for each particle effect named in handFlames,
 * through the inherited particleController.
 */
using UnityEngine;

public class NinjagoController : BasicMinifigController
{
    public string[] handFlames;

    public void AnimEvent_ActivateFlameHands()
    {
        foreach (var item in handFlames)
        {
            particleController.Play(item);
        }
    }

    public void AnimEvent_DeactivateFlameHands()
    {
        foreach (var item in handFlames)
        {
            particleController.StopEmit(item);
        }
    }
}
