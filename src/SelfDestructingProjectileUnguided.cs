/*
 * Bolt that keeps the heading it spawned with, skipping the base class's per-frame LookAt.
 */
using UnityEngine;

public class SelfDestructingProjectileUnguided : SelfDestructingProjectile
{
 public override void MoveBolt()
    {
        transform.position += transform.forward * Time.deltaTime * speed;
    }


}
