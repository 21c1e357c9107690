using UnityEngine;

/// <summary>
/// What AnimatorManager drives on every character controller in its list.
/// </summary>
public abstract class IAnimatorController : MonoBehaviour
{
	public abstract void PauseAnimations();

	public abstract void ResumeAnimations();

	public abstract void StopAnimations();

	public abstract void StopAudios();
}
