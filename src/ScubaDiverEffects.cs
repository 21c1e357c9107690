/*
 * Animation-event handlers that show and hide the shark, fish and chest props of the scuba diver
 * model by toggling the listed GameObjects. AnimEvent_HideAll sets the chest, fish and shark props
 * hidden in one call.
 */
using UnityEngine;

public class ScubaDiverEffects : MonoBehaviour
{
    public GameObject[] sharkBits;
    public GameObject[] fishBits;
    public GameObject chest;
    public ParticleSystem chestBubbles;

    public void AnimEvent_ShowShark()
    {
        foreach (var item in sharkBits)
        {
            item.SetActive(true);
        }
    }

    public void AnimEvent_HideShark()
    {
        foreach (var item in sharkBits)
        {
            item.SetActive(false);
        }
    }

    public void AnimEvent_ShowChest()
    {
        chest.SetActive(true);
    }

    public void AnimEvent_HideChest()
    {
        chest.SetActive(false);
    }

    public void AnimEvent_ShowFish()
    {
        foreach (var item in fishBits)
        {
            item.SetActive(true);
        }
    }

    public void AnimEvent_HideFish()
    {
        foreach (var item in fishBits)
        {
            item.SetActive(false);
        }
    }

    public void AnimEvent_HideAll()
    {
        AnimEvent_HideChest();
        AnimEvent_HideFish();
        AnimEvent_HideShark();
        AnimEvent_StopChestBubbles();
    }

    public void AnimEvent_EmitChestBubbles()
    {
    }

    public void AnimEvent_StopChestBubbles()
    {
    }
}
