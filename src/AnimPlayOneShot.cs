/*
 * Plays the assigned clip once through the shared AudioService.
 */
using UnityEngine;

public class AnimPlayOneShot : MonoBehaviour 
{
	public AudioClip clip;

	public void AnimEvent_PlayClip()
	{
		Service<AudioService>.I.PlayOneShot(clip);
	}
}
