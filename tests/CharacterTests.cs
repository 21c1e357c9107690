// Character effects on animation events (one test per controller family; the Santa
// family's is make a wish's), the visual helpers, and the rules they rest on: pause and resume, stop and
// reset, MaterialFade.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTests : AppTest
{
	/// <summary>
	/// Set by Model, and so by Track; Src and Fx read their holders from it, so it must be
	/// refreshed after another poster is tracked or a Nexo power is chosen, which is why the Nexo
	/// test makes a bare Model() call.
	/// </summary>
	GameObject model;

	/// <summary>Tracks the poster; the active character's animated object (a loaded pack's clone).</summary>
	GameObject Track(string poster)
	{
		// Model is read only after the 0.2 s wait, so it returns whichever character is active
		// once that frame time has passed.
		Run("track " + poster, "wait 0.2");
		return Model();
	}

	/// <summary>
	/// Null when no character is active; otherwise it is the active character's animator object,
	/// which is also kept in model.
	/// </summary>
	GameObject Model() { return model = Player.ActiveCharacter() == null ? null : Player.AnimatorObject(Player.ActiveCharacter()); }

	/// <summary>
	/// Both helpers dereference model and its holder component, so they need a tracked character
	/// first; for an unknown key the holders return null and log a message.
	/// </summary>
	AudioSource Src(string key) { return model.GetComponent<AudioHolder>().GetSource(key); }
	ParticleSystem Fx(string key) { return model.GetComponent<ParticleHolder>().GetParticles(key).GetComponent<ParticleSystem>(); }

	[Fact]
	public void MinifigEventsPlayTheClonedPacksSourcesAndParticles()
	{
		StartAR();
		Track("fireman-poster");
		// The tracked model must be the loaded pack's own transform, not the prefab of the same
		// name under Scene.Prefabs.
		Assert.Same(Player.ActiveCharacter().loader.AssetTransform.gameObject, model);
		Play();
		// Run returns everything the events printed, so the absence of "does not contain" means
		// each holder lookup found its key.
		Assert.DoesNotContain("does not contain", Run("anim AnimEvent_PlayFireSounds", "anim AnimEvent_StartFire left", "anim AnimEvent_FadeToDirty 1"));
		Assert.Same(model.transform, Src("fire-1").transform.parent);
		Assert.True(Src("fire-1").isPlaying && Src("fire-2").clip.name == "fire-right" && Src("fire-2").isPlaying && !Src("misc").isPlaying);
		Assert.True(Fx("fire-left").isPlaying && !Fx("fire-right").isPlaying);
		// The clone's sources are separate objects; playing fire on the clone must leave the
		// prefab's fire-1 source silent.
		Assert.False(Scene.Prefabs.transform.Find(model.name).GetComponent<AudioHolder>().GetSource("fire-1").isPlaying);
		Material visor = model.GetComponent<FiremanController>().visor.visorMaterial;
		Run("wait 0.5");
		float dirt = visor.GetFloat("_DirtAmount");
		// 0.5 s into FadeToDirty 1 the visor's _DirtAmount is mid-fade, between 0.4 and 0.8.
		Assert.InRange(dirt, 0.4f, 0.8f);
		// FiremanController (an AnimatorController, not a MinifigController) pauses only its visor.
		Run("press TakePosterPhotoGUIController.PressedPause", "wait 0.3");
		Assert.Equal(dirt, visor.GetFloat("_DirtAmount"));
		Run("press TakePosterPhotoGUIController.PressedPlay", "wait 0.6");
		// 0.5 s of play before the pause and 0.6 s after add up to 1.1 s, enough for the fade to
		// settle at exactly 1.
		Assert.Equal(1f, visor.GetFloat("_DirtAmount"));
	}

	[Fact]
	public void RigEffectsToggleObjectsPlayAudioAndFireProjectiles()
	{
		StartAR();
		Track("batman-poster");
		BatmanEffects batman = model.GetComponent<BatmanEffects>();
		Run("anim AnimEvent_HideAll");
		Assert.False(batman.ropeBits[0].activeSelf || batman.batarangLeft.activeSelf);
		Run("anim AnimEvent_ShowBatarangLeft", "anim AnimEvent_StartBatSignalEnter");
		PauseAnimator rig = model.GetComponent<PauseAnimator>();
		// StartBatSignalEnter shows nothing audible yet: the rig's enter audio stays stopped at
		// volume 0 until the enter ends.
		Assert.True(batman.batarangLeft.activeSelf && !rig.enterAudio.isPlaying && rig.enterAudio.volume == 0f);
		Run("anim AnimEvent_EndBatSignalEnter");
		Assert.True(batman.ropeBits[1].activeSelf && rig.enterAudio.isPlaying && rig.enterAudio.volume == 1f);

		IronManEffects ironman = Track("ironman-poster").GetComponent<IronManEffects>();
		Run("anim ActivateThrusters", "anim BlastLeft");
		Assert.True(ironman.thrusters.All(t => t.isPlaying));
		// BlastLeft spawns a projectile under the Iron Man object; after 1 s it has moved along
		// +x, and by 2.2 s it has destroyed itself, which Unity's overloaded == reports as null.
		SelfDestructingProjectile bolt = ironman.GetComponentInChildren<SelfDestructingProjectile>();
		Vector3 start = bolt.transform.position;
		Run("wait 1");
		Assert.True(bolt != null && bolt.transform.position.x > start.x);
		Run("wait 1.2");
		Assert.True(bolt == null);

		GameObject notice = Master.copyrightController.holder;
		StarWarsReyEffects rey = Track("rey-poster").GetComponent<StarWarsReyEffects>();
		Assert.True(notice.activeSelf);
		Run("anim AnimEvent_PlayAudioForLoop 3");
		// Loop 3 selects loopAudio3 and also sets the rig's PauseAnimator to idling.
		Assert.True(rey.loopAudioSource.isPlaying && rey.loopAudioSource.clip == rey.loopAudio3 && rey.GetComponent<PauseAnimator>().isIdling);
		Track("scuba-poster");
		Assert.False(notice.activeSelf);
		Run("anim AnimEvent_ShowShark");
		Assert.True(model.GetComponent<ScubaDiverEffects>().sharkBits.All(b => b.activeSelf));
	}

	[Fact]
	public void MakeAWishSantaPopsBubblesPicksGiftsPlaysToysSpinsAndSnows()
	{
		// Make a wish runs from the Santa start button, needs the Santa pack installed, and only
		// then enters AR.
		Start(prefs: SeenInstructions);
		Run("press AppStartGUIController.StartSantaBtnPressed", "wait 1");
		Install("DownloadSanta");
		Run("press PickCameraModeGUIController.PressedARButton", "wait 1");
		Track("santa-poster");
		Assert.Equal(AppState.MakeAWish, State);
		Play();
		Animator animator = Player.ActiveCharacter().animator;
		Assert.DoesNotContain("does not contain", Run("anim AnimEvent_SetVisible", "anim AnimEvent_ShowBubbles", "anim AnimEvent_PopBubble car", "anim AnimEvent_PlayToyClip 1"));
		Assert.True(animator.GetBool("Visible"));
		ObjectHolder toys = model.GetComponent<ObjectHolder>();
		Transform bubble = toys.GetGameObject("car").transform.Find("bubble-car");
		// PopBubble car hides only the car's bubble mesh and starts its burst particles; the
		// plane's bubble stays visible.
		Assert.False(bubble.GetComponentInChildren<MeshRenderer>().enabled);
		Assert.True(toys.GetGameObject("plane").transform.Find("bubble-plane").GetComponentInChildren<MeshRenderer>().enabled);
		Assert.True(bubble.GetComponentInChildren<ParticleSystem>().isPlaying);
		// 3000 is Unity's transparent render queue, which the bubble material is expected to use.
		Assert.Equal(3000, bubble.GetComponent<Renderer>().material.renderQueue);
		// Toy clip 1 maps to the toy-plane clip on the toy source.
		Assert.True(Src("toy").isPlaying && Src("toy").clip.name == "toy-plane");

		// A new gift index is never the current one.
		Run("anim AnimEvent_SetNewGiftIndex 0");
		int gift = animator.GetInteger("GiftIndex");
		Assert.NotEqual(0, gift);
		Run("anim AnimEvent_SetNewGiftIndex " + gift);
		// From gift 1 the next index is 2, and from gift 2 it is 1.
		Assert.Equal(3 - gift, animator.GetInteger("GiftIndex"));

		Transform spinner = toys.GetGameObject("spinner").transform;
		Quaternion turned = spinner.rotation;
		Run("wait 0.2", "press TakePosterPhotoGUIController.PressedPause");
		// Arguments are evaluated left to right, so this compares the rotation from 0.2 s earlier
		// with the rotation at the pause and keeps the latter in turned.
		Assert.NotEqual(turned, turned = spinner.rotation);
		Run("wait 0.3");
		// After 0.3 s of pause the spinner has not moved and the toy sound has stopped.
		Assert.True(turned.Equals(spinner.rotation) && !Src("toy").isPlaying);
		Run("press ARPhotoGUIController.TakePhoto", "wait 1");
		// A photo taken while paused saves one _ARPhoto.png into the gallery.
		Assert.Single(Player.GalleryFiles(), f => f.EndsWith("_ARPhoto.png"));

		Track("santa-2016-poster");
		Run("anim AnimEvent_SetVisible");
		// The 2016 poster's SetVisible starts both snow particle systems and the snow and bells
		// sources, but not laugh.
		Assert.True(Fx("snow-near").isPlaying && Fx("snow-far").isPlaying && Src("snow").isPlaying && Src("bells").isPlaying && !Src("laugh").isPlaying);
	}

	[Fact]
	public void NexoPowerEventsPlayTheirEffectsAndTheSharedShield()
	{
		Start();
		// Nexo powers come from AppStart through the pre-scan screen; first-run instructions must
		// be closed before a power pack can be installed.
		Run("press AppStartGUIController.StartNexoBtnPressed", "press NexoPreScanGUIController.PressedNexoButton", "wait 1");
		CloseFirstRunInstructions();
		Install("Power_Arrow Strike");
		Track("nexo-shield");
		Run("press NexoGUIController.SelectPower", "anim AnimEvent_StartedBeckon", "wait 0.3", "press NexoGUIController.PlayButtonPressed");
		Model();
		// The chosen power's object carries an ArrowStrikeController as its AnimatorController.
		Assert.IsType<ArrowStrikeController>(model.GetComponent<AnimatorController>());
		Assert.DoesNotContain("does not contain", Run("anim AnimEvent_StartedAnimation", "anim AnimEvent_PlayArrowClip", "anim AnimEvent_ArrowImpact 2",
			"anim AnimEvent_PlayMerlockSound", "anim AnimEvent_PlayShieldEffect"));
		Assert.True(Src("power").isPlaying && Src("power").clip.name == "Arrow-Strike-Full");
		// ArrowImpact 2 fires only the second arrow's particles.
		Assert.True(Fx("arrow-2").isPlaying && !Fx("arrow-1").isPlaying);
		// CommonEffects is shared by the powers and holds the power-up audio and the shield view.
		NexoCommonEffects common = model.GetComponent<NexoPowerController>().CommonEffects;
		AudioSource powerUp = common.AudioSourceHolder.GetComponentInChildren<AudioSource>();
		Assert.True(powerUp.isPlaying && powerUp.clip == common.PowerUp);
		Assert.True(common.ShieldView.GetComponent<ParticleSystem>().isPlaying);
		// The shield's animated textures stay hidden until StartFlashingShield shows them.
		Assert.False(common.ShieldView.animatedTextures[0].gameObject.activeSelf);
		Run("anim AnimEvent_StartFlashingShield");
		Assert.True(common.ShieldView.animatedTextures[0].gameObject.activeSelf);

		Run("press NexoGUIController.PressedPause", "wait 0.3");
		Assert.False(Src("power").isPlaying || powerUp.isPlaying);
		// Pausing freezes particles by setting playbackSpeed to 0 and animated textures by setting
		// framesPerSecond to 0, rather than stopping them.
		Assert.Equal(0f, Fx("arrow-2").playbackSpeed);
		Assert.Equal(0, common.ShieldView.animatedTextures[0].framesPerSecond);
		Run("press NexoGUIController.PressedPlay");
		// Resuming restarts both audio sources and sets particle speed back to 1.
		Assert.True(Src("power").isPlaying && powerUp.isPlaying && Fx("arrow-2").playbackSpeed == 1f);
		Assert.True(common.ShieldView.animatedTextures[0].framesPerSecond > 0);
		Run("anim AnimEvent_StopShieldEffect");
		Assert.False(common.ShieldView.gameObject.activeSelf);
	}

	[Fact]
	public void GenericHelpersTriggerPlayToggleAndFeedShaders()
	{
		StartAR();
		Track("minifig-poster");
		Run("anim SetTrigger", "anim AnimEvent_PlayEnterSound");
		// SetTrigger sets the animator's Wave parameter.
		Assert.True(model.GetComponent<Animator>().GetBool("Wave"));
		Assert.True(Src("sfx").isPlaying && Src("sfx").clip.name == "enter");

		Track("ninjago-poster");
		// The ninjago clip plays through the shared AudioService source, which stays silent until
		// PlayClip.
		Assert.False(Service<AudioService>.I.audioSource.isPlaying);
		Run("anim AnimEvent_PlayClip");
		Assert.True(Service<AudioService>.I.audioSource.isPlaying);

		GameObject toggled = Track("chase-poster").GetComponent<ToggleGameObjectFromAnimation>().objectToToggle;
		Assert.False(toggled.activeSelf);
		Run("anim ShowObject");
		Assert.True(toggled.activeSelf);

		MinifigAlphaAnimator alpha = Track("cole-poster").GetComponent<MinifigAlphaAnimator>();
		// MinifigAlpha is set by hand; 0.3 s after EnableGhost the global _MinifigAlpha matches it
		// exactly while _GhostPower is still mid-ramp.
		alpha.MinifigAlpha = 0.25f;
		Run("anim AnimEvent_EnableGhost", "wait 0.3");
		Assert.Equal(0.25f, Shader.GetGlobalFloat("_MinifigAlpha"));
		Assert.InRange(Shader.GetGlobalFloat("_GhostPower"), 0.3f, 0.6f);

		AnimateMatAlpha mat = Track("lloyd-poster").GetComponent<AnimateMatAlpha>();
		mat.alpha = 0.4f;
		Run("wait 0.1");
		// Within one 0.1 s step the alpha field has been copied into the material's _Alpha.
		Assert.Equal(0.4f, mat.alphaMat.GetFloat("_Alpha"));

		AnimatorManager rigs = Player.Find<AnimatorManager>();
		Run("press AnimatorManager.PauseAnimations");
		// PauseAnimations sets speed 0 on every animator the manager lists, and PlayAnimations
		// restores speed 1 and restarts each PauseAnimator's enter audio.
		Assert.True(rigs.animators.All(a => a.GetComponent<Animator>().speed == 0f));
		Run("press AnimatorManager.PlayAnimations");
		Assert.True(rigs.animators.All(a => a.GetComponent<Animator>().speed == 1f && ((PauseAnimator)a).enterAudio.isPlaying));
	}

	[Fact]
	public void VisualHelpersOnTheARScreenChangeTheirObjectsEachFrame()
	{
		StartAR();
		Material scan = Player.Find<AnimatedTextureUV>("ScanAnimation").GetComponent<Renderer>().material;
		Vector2 frame = scan.GetTextureOffset("_MainTex");
		Run("wait 0.3");
		Assert.NotEqual(frame, scan.GetTextureOffset("_MainTex"));
		// The scan texture shows one 24th of its width per frame and its full height.
		Assert.Equal(new Vector2(1f / 24f, 1f), scan.GetTextureScale("_MainTex"));

		Camera viewport = Player.Find<UIViewport>().GetComponent<Camera>();
		// The viewport camera's rect is inset from all four screen edges, and its orthographicSize
		// equals the rect height to four decimals.
		Assert.True(viewport.enabled && viewport.rect.x > 0f && viewport.rect.xMax < 1f && viewport.rect.y > 0f && viewport.rect.yMax < 1f);
		Assert.Equal(viewport.rect.height, viewport.orthographicSize, 4);

		PositionTweener hint = Player.Find<PositionTweener>();
		// A second tween in during the first keeps the running tween.
		Run("press PositionTweener.TweenIn", "wait 0.2", "press PositionTweener.TweenIn", "wait 0.2");
		Assert.Equal(hint.EndPos, ((RectTransform)hint.transform).anchoredPosition3D);
		Run("press PositionTweener.TweenOut", "wait 0.5");
		// 0.5 s after TweenOut the hint is back at StartPos.
		Assert.Equal(hint.StartPos, ((RectTransform)hint.transform).anchoredPosition3D);

		Material water = Track("scuba-poster").GetComponentInChildren<ScrollingUVs>().GetComponent<Renderer>().materials[0];
		float x = water.GetTextureOffset("_MainTex").x;
		Run("wait 0.5");
		// In 0.5 s the water's x offset advances by 0.45 to 0.6, that is, roughly one texture
		// width per second.
		Assert.InRange(water.GetTextureOffset("_MainTex").x - x, 0.45f, 0.6f);

		Transform signal = Track("batman-poster").GetComponentInChildren<Billboard>().transform;
		signal.rotation = Quaternion.Euler(0f, 90f, 0f);
		Camera.main.transform.rotation = Quaternion.Euler(10f, 0f, 0f);
		Run("wait 0.1");
		// One frame after both rotations are set, the billboard has copied the main camera's
		// rotation over its own.
		Assert.Equal(Camera.main.transform.rotation, signal.rotation);

		Assert.Contains("miner-model On Enable", Run("track miner-poster", "wait 0.2"));
		// The miner model logs On Enable when its poster is tracked and On Disable when another
		// poster takes over.
		Assert.Contains("miner-model On Disable", Run("track clay-poster", "wait 0.2"));

		Run("press ARPhotoGUIController.GalleryBtnPressed", "wait 1");
		ConstrainDimensions gallery = Player.Find<ConstrainDimensions>();
		// The gallery's aspect ratio is the width of constrainTo divided by its height.
		Assert.Equal(gallery.constrainTo.width / gallery.constrainTo.height, gallery.GetComponent<AspectRatioFitter>().aspectRatio);
	}

	[Fact]
	public void VisualHelpersOnTheNexoScreenFollowScrollerCamerasAndPosters()
	{
		Start();
		Run("press AppStartGUIController.StartNexoBtnPressed", "press NexoPreScanGUIController.PressedNexoButton", "wait 1");
		CloseFirstRunInstructions();
		Run("track nexo-shield", "wait 0.3", "drag PowerScroller:ScrollView -800", "wait 1");
		HorizontalTilingBackground tiles = Player.Find<HorizontalTilingBackground>();
		Assert.True(tiles.target.localPosition.x < -400f);
		// The tile offset follows the scroll: at a target x of -512, uvRect.x is -(-512/256 + 0.1)
		// = 1.9.
		Assert.Equal(-(tiles.target.localPosition.x / 256f + 0.1f), tiles.testTexture.uvRect.x, 3);
		// The secondary AR camera must copy the main camera's projection, checked here on element
		// [2,2].
		Assert.Equal(Camera.main.projectionMatrix[2, 2], Player.Find<SecondaryARCamera>().GetComponent<Camera>().projectionMatrix[2, 2]);
		Assert.NotEqual(-1.0006f, Camera.main.projectionMatrix[2, 2], 4);
		PsuedoChild content = Player.Find<PsuedoChild>();
		// The pseudo-child's real transform parent is the object its parent field names.
		Assert.Same(content.parent, content.transform.parent);

		ReticleView reticle = Player.Find<ReticleView>();
		Run("press ReticleView.TriggerFadeIn", "wait 0.2");
		Assert.True(reticle.rotateIcon.gameObject.activeSelf && !reticle.frame.gameObject.activeSelf);
		// 0.2 s into the fade-in the rotate icon is visible and half faded, while the frame is
		// hidden.
		Assert.InRange(reticle.rotateIcon.GetComponent<Image>().color.a, 0.2f, 0.8f);
		Run("wait 4");
		Assert.True(!reticle.rotateIcon.gameObject.activeSelf && reticle.frame.gameObject.activeSelf);
		Assert.Equal(1f, reticle.frame.GetComponent<Image>().color.a);
		// After the icon's run the frame shows at full alpha and the hasSeenRotateIcon pref is
		// stored as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("hasSeenRotateIcon"));
		Run("press ReticleView.TriggerFadeOut true", "wait 0.3");
		Assert.False(reticle.SwirlAnim.GetBool("DoAnim"));
		Run("wait 0.4");
		// Fading out with true hides the frame and sets the swirl's DoAnim, but only after 0.3 s
		// have passed.
		Assert.True(!reticle.frame.gameObject.activeSelf && reticle.SwirlAnim.GetBool("DoAnim"));
	}

	[Fact]
	public void PauseResumesExactlyWhatWasPlaying()
	{
		StartAR();
		Track("clay-poster");
		Play();
		Run("anim AnimEvent_PlayGloblinClip", "wait 1.5", "anim AnimEvent_PlayMovementClip", "anim AnimEvent_StartSwordEffect", "wait 0.7");
		// 1.5 s after it started the globlin clip has already ended, so pausing must not bring it
		// back.
		Assert.True(!Src("globlin").isPlaying && Src("movement").isPlaying && Fx("sword").isPlaying);
		float time = Src("movement").time;
		Run("press TakePosterPhotoGUIController.PressedPause", "wait 0.5");
		Assert.True(!Src("movement").isPlaying && Src("movement").time == time && Fx("sword").playbackSpeed == 0f);
		Run("press TakePosterPhotoGUIController.PressedPlay");
		Assert.True(Src("movement").isPlaying && !Src("globlin").isPlaying);
		// Resume continues from the paused time instead of restarting, so the time stays within
		// 0.1 s of it.
		Assert.InRange(Src("movement").time, time, time + 0.1f);
		Assert.Equal(1f, Fx("sword").playbackSpeed);
	}

	[Fact]
	public void StopAndResetLeaveSoundsParticlesAndSequencesAtTheirStart()
	{
		StartAR();
		Track("clay-poster");
		Run("anim AnimEvent_PlayMovementClip", "anim AnimEvent_StartSwordEffect", "wait 0.3");
		// Losing the poster for 5.5 s and tracking it again stops its sound, clears and disables
		// its sword particles, and restarts its sound sequence.
		Run("lose clay-poster", "wait 5.5", "track clay-poster");
		Assert.False(Src("movement").isPlaying);
		Assert.True(Fx("sword").particleCount == 0 && !Fx("sword").enableEmission);
		Run("anim AnimEvent_PlayMovementClip");
		// The movement sequence starts again at its first step.
		Assert.Equal("step-0", Src("movement").clip.name);

		PauseAnimator batman = Track("batman-poster").GetComponent<PauseAnimator>();
		Run("anim AnimEvent_EndBatSignalEnter", "wait 0.3");
		Track("fireman-poster");
		Material visor = model.GetComponent<FiremanController>().visor.visorMaterial;
		Run("anim AnimEvent_SplotchTexture");
		Assert.Equal(1f, visor.GetFloat("_DirtAmount"));
		Assert.True(batman.enterAudio.time > 0f);
		// Back resets every character, not only the active one: Batman's audio rewinds to 0, his
		// animator stops, and the fireman's dirt returns to 0.
		Run("back");
		Assert.True(!batman.enterAudio.isPlaying && batman.enterAudio.time == 0f && batman.GetComponent<Animator>().speed == 0f);
		Assert.Equal(0f, visor.GetFloat("_DirtAmount"));
	}

	[Fact]
	public void HolderLookupsOfAMissingKeyReturnNullAndLog()
	{
		StartAR();
		Track("clay-poster");
		string log = "";
		System.Action<string, LogType> listen = (text, type) => log += text + "\n";
		Engine.Log += listen;
		Assert.Null(model.GetComponent<AudioHolder>().GetSource("none"));
		Assert.Null(model.GetComponent<AudioHolder>().GetClip("none"));
		Assert.Null(model.GetComponent<ParticleHolder>().GetParticles("none"));
		Assert.Null(model.GetComponent<ObjectHolder>().GetGameObject("none"));
		// The listener is removed before the asserts, so a failing assert cannot leave it attached
		// to Engine.Log.
		Engine.Log -= listen;
		Assert.Contains("Holder does not contain audio source for key: none", log);
		Assert.Contains("Holder does not contain audio clip for key: none", log);
		// Exactly two particle-system messages are expected from these four lookups.
		Assert.Equal(2, log.Split("Holder does not contain particle system for key: none").Length - 1);
	}

	[Fact]
	public void MaterialFadeEndsAtItsTargets()
	{
		StartAR();
		MaterialFade fade = Track("rey-poster").GetComponent<MaterialFade>();
		Material alpha = fade.ObjectToFadeOut.GetComponent<Renderer>().material;
		// A fade-in while the radius still fades out (the alpha fade already ended) stops that fade-out.
		Run("anim AnimEvent_FadeOutBackground", "wait 0.2", "anim AnimEvent_FadeInBackground", "wait 0.8");
		Assert.True(fade.ObjectToFadeOut.activeSelf);
		Run("anim AnimEvent_FadeOutBackground", "wait 0.4");
		// 0.4 s into the fade-out the brush radius is between 100 and 500.
		Assert.InRange(fade.MaterialsToFadeOut[0].GetFloat("_BrushSize"), 100f, 500f);
		Run("wait 0.6");
		Assert.Equal(2, fade.MaterialsToFadeOut.Count);
		// One second after the fade-out began, both fade-out materials sit at 600 and the faded
		// object is hidden.
		Assert.All(fade.MaterialsToFadeOut, m => Assert.Equal(600f, m.GetFloat("_BrushSize")));
		Assert.False(fade.ObjectToFadeOut.activeSelf);
		Run("anim AnimEvent_FadeInBackground", "wait 0.8");
		Assert.All(fade.MaterialsToFadeIn, m => Assert.Equal(0f, m.GetFloat("_BrushSize")));
		Assert.All(fade.MaterialsToFadeOut, m => Assert.Equal(0f, m.GetFloat("_BrushSize")));
		Assert.True(fade.ObjectToFadeOut.activeSelf);
		// A full fade-in brings every brush radius back to 0, shows the object again, and leaves
		// _Alpha between 1 and 1.1.
		Assert.InRange(alpha.GetFloat("_Alpha"), 1f, 1.1f);
	}
}
