/*
 * Moves a bolt along its forward axis at speed units per second for two seconds of game time, then
 * destroys it. MoveBolt is virtual so subclasses can change the motion.
 */
using UnityEngine;

public class SelfDestructingProjectile : MonoBehaviour
{
    public bool movingRight;
    /// <summary>
    /// Counts down by deltaTime. Example: at 60 frames per second, about 120 moves happen before
    /// the frame that destroys the object.
    /// </summary>
    private float lifeTime = 2f;
    public float speed = 200f;
    void Update()
    {
        if (lifeTime > 0)
        {
            lifeTime -= Time.deltaTime;
            MoveBolt();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public virtual void MoveBolt()
    {
        //this projectile is guided by a lookat
        Vector3 look = transform.position;
        // true aims at world -x and false at +x; the point 100 units away only sets the direction,
        // and LookAt resets the heading every frame whatever the spawn rotation was.
        if (movingRight)
        {
            look += 100 * Vector3.left;
        }
        else
        {
            look += 100 * Vector3.right;
        }
        transform.LookAt(look);
        transform.position += transform.forward * Time.deltaTime * speed;
    }
}
