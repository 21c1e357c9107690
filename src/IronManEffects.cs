/*
 * Animation-event handlers for the Iron Man model: start and stop thruster particles, spawn
 * blaster bolts from either hand, and play or clear confetti. Play(true) and Stop(true) also reach
 * child particle systems.
 */
using UnityEngine;

public class IronManEffects : MonoBehaviour
{
    public ParticleSystem[] thrusters;
    public ParticleSystem rightHandThruster;
    public ParticleSystem confetti;
    public Transform leftBlasterTransform;
    public Transform rightBlasterTransform;
    public GameObject blasterBoltPrefab;
    
    public void ActivateThrusters()
    {
        foreach (ParticleSystem pSystem in thrusters)
        {
            pSystem.Play(true);
        }
    }

    public void DeactivateThrusters()
    {
        foreach (ParticleSystem pSystem in thrusters)
        {
            pSystem.Stop(true);
        }
    }

    public void BlastLeft()
    {
        // The prefab must carry a SelfDestructingProjectile component, or the flag assignment
        // below throws.
        var item = Instantiate(blasterBoltPrefab, leftBlasterTransform.position, leftBlasterTransform.rotation) as GameObject;
        // Parenting to this object means the bolts are deactivated along with the model.
        item.transform.parent = transform;
        // With movingRight false, the guided bolt turns each frame to face world +x.
        item.GetComponent<SelfDestructingProjectile>().movingRight = false;
    }

    public void BlastRight()
    {
        var item = Instantiate(blasterBoltPrefab, rightBlasterTransform.position, rightBlasterTransform.rotation) as GameObject;
        item.transform.parent = transform;
        item.GetComponent<SelfDestructingProjectile>().movingRight = true;
    }
    /// <summary>
    /// Fires from the right blaster but with movingRight false, so the bolt heads toward +x like
    /// BlastLeft's, while BlastRight sends its bolt toward -x.
    /// </summary>
    public void BlastRight2()
    {
        var item = Instantiate(blasterBoltPrefab, rightBlasterTransform.position, rightBlasterTransform.rotation) as GameObject;
        item.transform.parent = transform;
        item.GetComponent<SelfDestructingProjectile>().movingRight = false;
    }

    public void DeactivateRightThruster()
    {
        rightHandThruster.Stop(true);
    }

    public void PlayConfetti()
    {
        confetti.Play(true);
    }

    public void ClearConfetti()
    {
        // Stop only ends emission; Clear also removes the particles already alive.
        confetti.Stop(true);
        confetti.Clear(true);
    }
}
