/*
 * Drives a fireman figure's sounds, particle effects and visor from animation events. Seven audio
 * layers keep footsteps, clothing, extinguisher, ladder, two fire sounds and miscellaneous clips
 * apart. Five particle keys registered at Awake cover the two fires and three extinguisher
 * effects. Visor texture events are forwarded to the FiremanAnimatedVisor, which is paused,
 * resumed and stopped along with the animation. showFireman remembers the last visibility event so
 * that a resume does not reveal a figure the animation had hidden.
 */
using UnityEngine;

public class FiremanController : AnimatorController 
{
	private const int footstepsLayer = 0;
	private const int clothingLayer = 1;
	private const int extinguisherLayer = 2;
	private const int ladderLayer = 3;
	private const int fire1Layer = 4;
	private const int fire2Layer = 5;
	private const int miscLayer = 6;

	public string leftFireClip;
	public string rightFireClip;
	public string faceWipeClip;

	public string[] ladderClips;
	public string[] clothingClips;
	public string[] sprayClips;
	public string[] extinguisherHitClips;

	public AudioController audioController;
	public ParticleController particleController;
	public FiremanAnimatedVisor visor;

	public string FireLeft;
	public string FireRight;
	public string Extinguisher;
	public string ExtinguisherSmall;
	public string ExtinguisherCloud;

	/// <summary>
	/// Set by the enable and disable events; ResumeAnimations reads it to hide the renderers again.
	/// </summary>
	private bool showFireman = false;

    private ObjectHolder visorHolder;

	/// <summary>
	/// Running indices into sprayClips and clothingClips, used when an event passes 0 instead of a
	/// clip index.
	/// </summary>
	public int currSprayClip = 0;
	public int currClothingClip = 0;

	public void Awake()
	{
		particleController.AddParticleKey(FireLeft);
		particleController.AddParticleKey(FireRight);
		particleController.AddParticleKey(Extinguisher);
		particleController.AddParticleKey(ExtinguisherSmall);
		particleController.AddParticleKey(ExtinguisherCloud);
	}

	public void AnimEvent_PlayFireSounds()
	{
		audioController.PlayClipOnLayer(fire1Layer, leftFireClip);
		audioController.PlayClipOnLayer(fire2Layer, rightFireClip);
	}

	public void AnimEvent_StartFire(string whichFire)
	{
		// Each fire start rewinds the spray sequence, so the next spray clip chosen in sequence is
		// sprayClips[0].
		this.currSprayClip = 0;
		// Only "left" and "right" are recognised; anything else logs an error and starts nothing.
		if (whichFire == "left")
		{
			particleController.Play(FireLeft);
		}
		else if (whichFire == "right")
		{
			particleController.Play(FireRight);
		}
		else
		{
			Debug.LogError("not a valid fire");
		}
	}

	public void AnimEvent_StopFire(string whichFire)
	{
		if (whichFire == "left")
		{
			particleController.StopEmit(FireLeft);
		}
		else if (whichFire == "right")
		{
			particleController.StopEmit(FireRight);
		}
		else
		{
			Debug.LogError("not a valid fire");
		}
	}

	public void AnimEvent_DisableFireman(int whichOne)
	{
		this.showFireman = false;
		SetRenderersEnabled(false);
	}

	public void AnimEvent_EnableFireman(int whichOne)
	{
		this.showFireman = true;
		SetRenderersEnabled(true);
	}

	public void AnimEvent_PlayClothingAudio(int whichOne)
	{
		// 0 means play the next clip in sequence. With currClothingClip at 2, the call plays
		// clothingClips[2] and leaves the counter at 3. Any other value picks that clip directly,
		// so clothingClips[0] can only be reached through the sequence.
		if (whichOne == 0)
		{
			whichOne = this.currClothingClip;
			this.currClothingClip ++;
		}

		audioController.PlayClipOnLayer(clothingLayer, clothingClips[whichOne]);
	}

	public void AnimEvent_StartExtinguisher(int whichOne)
	{
		// The main extinguisher particle plays on every call, and the spray sound is then chosen
		// the same way as clothing clips.
		particleController.Play(this.Extinguisher);

		if (whichOne == 0)
		{
			whichOne = this.currSprayClip;
			this.currSprayClip ++;
		}

		audioController.PlayClipOnLayer(extinguisherLayer, sprayClips[whichOne]);
	}

	public void AnimEvent_PlayLadderClip(int whichOne)
	{
		audioController.PlayClipOnLayer(ladderLayer, ladderClips[whichOne]);
	}

	public void AnimEvent_PlayFaceWipeSound()
	{
		audioController.PlayClipOnLayer(miscLayer, faceWipeClip);
	}

	public void AnimEvent_PlayExtinguisherHit(int whichOne)
	{
		audioController.PlayClipOnLayer(miscLayer, extinguisherHitClips[whichOne]);
	}

	public void AnimEvent_StopExtinguisher()
	{
		particleController.StopEmit(this.Extinguisher);
	}

	public void AnimEvent_StartSmallExtinguisher()
	{
		particleController.Play(this.ExtinguisherSmall);
	}

	public void AnimEvent_StartExtinguisherCloud()
	{
		particleController.Play(this.ExtinguisherCloud);
		// Passes 0, so the cloud also plays the next spray clip in sequence.
		AnimEvent_StartExtinguisher(0);
	}

	public void AnimEvent_StopExtinguisherCloud()
	{
		particleController.StopEmit(this.ExtinguisherCloud);
	}

	public void AnimEvent_SetCurrClothingIndex(int index)
	{
		this.currClothingClip = index;
	}

	public void AnimEvent_SplotchTexture()
	{
		this.visor.AnimEvent_SplotchTexture();
	}

	public void AnimEvent_CleanTexture()
	{
		this.visor.AnimEvent_CleanTexture();
	}

	public void AnimEvent_FadeToDirty (float fadeTime)
	{
		this.visor.AnimEvent_FadeToDirty (fadeTime);
	}

	public void AnimEvent_FadeToClean (float fadeTime)
	{
		this.visor.AnimEvent_FadeToClean (fadeTime);
	}

	public override void PauseAnimations()
	{
		base.PauseAnimations();
		this.visor.Pause();
	}

	public override void ResumeAnimations()
	{
		base.ResumeAnimations();
		if (! this.showFireman)
		{
			// Keeps the renderers off if the last animation event hid the figure.
			SetRenderersEnabled(false);
		}
		this.visor.Resume();
	}

	public override void StopAnimations()
	{
		base.StopAnimations();
		this.visor.Stop();
	}

	public override void ResetAnimations()
	{
		base.ResetAnimations();
		// Reset rewinds the spray sequence but leaves currClothingClip as it is.
		this.visor.Stop();

		this.currSprayClip = 0;
	}

	public void SetRenderersEnabled(bool yesNo)
	{
		Renderer[] renderers = this.gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer renderer in renderers)
		{
			// Renderers on particle-system objects are skipped, so effects are not switched with
			// the figure. The true argument includes inactive children.
			if (renderer.gameObject.GetComponent<ParticleSystem>() == null)
			{
				renderer.enabled = yesNo;
			}
		}
	}

    public override void OnLoadedFromBundle()
    {
        // Must run after the bundle has loaded, because the visor material is taken from the
        // "visor" object in the ObjectHolder. Reading Renderer.material gives that renderer its
        // own material instance.
        this.visorHolder = this.GetComponent<ObjectHolder>();
        this.visor.visorMaterial = this.visorHolder.GetGameObject("visor").GetComponent<Renderer>().material;
    }
}
