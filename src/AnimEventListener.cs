/*
 * Fires the Animator trigger named in AnimTriggerName when SetTrigger is called.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimEventListener : MonoBehaviour
{
	public string AnimTriggerName;

	public void SetTrigger()
	{
		GetComponent<Animator>().SetTrigger(AnimTriggerName);
	}
}
