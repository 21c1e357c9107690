/*
 * Extends the base animation control so that pause, resume, stop and reset also reach an optional
 * particle controller and audio controller, skipping either one when it is unassigned.
 * MinifigVisible records whether the figure's animation has revealed it, and resume hides all
 * non-particle renderers while it is false.
 */
using UnityEngine;

public class MinifigController : AnimatorController
{
	public ParticleController particleController;
	public AudioController audioController;

	public bool MinifigVisible = false;

	public override void PauseAnimations()
	{
		base.PauseAnimations();

		if (particleController != null)
		{
			particleController.PauseParticles();
		}

		if (audioController != null)
		{
			audioController.PauseAnimSounds();
		}

	}

	public override void ResumeAnimations()
	{
		base.ResumeAnimations();

		if (particleController != null)
		{
			particleController.ResumeParticles();
		}

		if (audioController != null)
		{
			audioController.ResumeAnimSounds();
		}

		// Runs after the base resume, so a figure that has not been revealed yet stays hidden when
		// playback continues.
		if (! this.MinifigVisible)
		{
			this.SetRenderersEnabled(false);
		}

	}

	public override void StopAnimations()
	{
		base.StopAnimations();

		if (particleController != null)
		{
			particleController.StopParticles();
		}

		if (audioController != null)
		{
			audioController.StopAnimSounds();
		}
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();

		if (particleController != null)
		{
			particleController.ResetParticles();
		}

		if (audioController != null)
		{
			// Reset stops animation sounds just as stop does, but resets the particles instead of
			// stopping them.
			audioController.StopAnimSounds();
		}
	}

	public void SetRenderersEnabled(bool yesNo)
	{
		Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in renderers)
		{
			// Particle-system renderers are left alone, and true includes inactive children.
			if (renderer.gameObject.GetComponent<ParticleSystem>() == null)
			{
				renderer.enabled = yesNo;
			}
		}
	}
}
