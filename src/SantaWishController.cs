/*
 * Animation-event handlers for a wish-scene character. The Animator calls the AnimEvent_ methods
 * to pick gifts, toggle visibility, pop bubbles and play sounds on fixed audio layers.
 * OnLoadedFromBundle builds one bubble under each toy's object and registers that bubble's popping
 * particles under the toy name, so PopBubble can play them by the same key. Toy positions are
 * recorded when the character becomes visible and restored when the bubbles are shown, so
 * SetVisible has to fire before ShowBubbles. A spinner gets a Rotator that pause and resume switch
 * off and on.
 */
using UnityEngine;
using System.Collections.Generic;
using Vuforia;

public class SantaWishController : MinifigController {

	const int SFXSourceIdx = 0;
	const int MovementSourceIdx = 1;
	const int ToySourceIdx = 2;
	const int BubbleSourceIdx = 3;	

	/// <summary>
	/// Gift indices not yet used in the current round.
	/// </summary>
	List<int> _animIndices = new List<int> { 0, 1, 2 };

	string[] _toyNames = { "car", "plane", "trike" };

	/// <summary>
	/// Parallel to _toyNames: _bubbles[i] and _initialBubblePositions[i] belong to _toyNames[i].
	/// </summary>
	GameObject[] _bubbles = new GameObject [3];
	Vector3[] _initialBubblePositions;

	public string[] SfxClips;
	public string[] MovementClips;
	public string[] ToyClips;
	public string[] BubbleClips;

	private void Awake() {
		_initialBubblePositions = new Vector3 [3];
	}

	// Animator events
	public void AnimEvent_SetNewGiftIndex(int oldIndex) {
		// Trace from {0,1,2}: oldIndex 1 leaves {0,2} and oldIndex 2 leaves {0}. oldIndex 0
		// empties the list, so it refills and drops 0 again, leaving {1,2}. Each gift comes once
		// per round, and a refill never repeats the last one.
		_animIndices.Remove(oldIndex);
		if (_animIndices.Count <= 0) {
			// Reset the array
			_animIndices.Add(0);
			_animIndices.Add(1);
			_animIndices.Add(2);
			_animIndices.Remove(oldIndex);
		}
		int newIndex = _animIndices[UnityEngine.Random.Range(0, _animIndices.Count)];
		GetComponent<Animator>().SetInteger("GiftIndex", newIndex);
	}

	public void AnimEvent_SetVisible() {
		GetComponent<Animator>().SetBool("Visible", true);
		MinifigVisible = true;
		SetRenderersEnabled(true);

		InitDefaultBubblePos();
	}

	public void AnimEvent_SetInvisible() {
		GetComponent<Animator>().SetBool("Visible", false);
	}

	public void AnimEvent_PopBubble(string toyKey) {
		GameObject bubble = GetBubble(toyKey);
		MeshRenderer[] meshRenderers = bubble.GetComponentsInChildren<MeshRenderer>();
		// Without includeInactive only renderers on active objects are found; ShowBubbles turns
		// them back on with inactive ones included.
		if (meshRenderers.Length > 0) meshRenderers[0].enabled = false;
		else Debug.LogError("No mesh renderer found for bubble");
		particleController.Play(toyKey);
	}

	public void AnimEvent_ShowBubbles() {
		SetBubblesToDefaultPos();


		foreach (GameObject bubble in _bubbles) {
			SetBubbleRendering(bubble, true);
		}
	}

	public void AnimEvent_PlaySfxClip(int num) {
		audioController.PlayClipOnLayer(SFXSourceIdx, SfxClips[num]);
	}

	public void AnimEvent_PlayMovementClip(int num) {
		audioController.PlayClipOnLayer(MovementSourceIdx, MovementClips[num]);
	}

	public void AnimEvent_PlayToyClip(int num) {
		audioController.PlayClipOnLayer(ToySourceIdx, ToyClips[num]);
	}

	public void AnimEvent_PlayBubbleClip(int num) {
		// Each bubble clip gets its own layer: num 0 plays on layer 3 and num 2 on layer 5.
		audioController.PlayClipOnLayer(BubbleSourceIdx + num, BubbleClips[num]);
	}

	public override void StopAnimations () {
		base.StopAnimations();
		MinifigVisible = false;

		AnimEvent_SetInvisible();
	}

	public override void ResetAnimations () {
		base.ResetAnimations();
		MinifigVisible = false;
		AnimEvent_SetInvisible();
	}
		
	public override void PauseAnimations() {
		base.PauseAnimations();
		GameObject spinner = GetComponent<ObjectHolder>().GetGameObject("spinner");
		spinner.GetComponent<Rotator>().playing = false;
	}

	public override void ResumeAnimations () {
		base.ResumeAnimations();
		GameObject spinner = GetComponent<ObjectHolder>().GetGameObject("spinner");
		spinner.GetComponent<Rotator>().playing = true;
	}

	public override void OnLoadedFromBundle() {
		GameObject bubbleAsset = GetComponent<ObjectHolder>().GetGameObject("bubble");
		ObjectHolder holder = GetComponent<ObjectHolder>();
		// Cleared first so the three toy keys are registered afresh on every load.
		particleController.ClearParticleKeys();
		for (int i = 0; i < _toyNames.Length; i++) {
			GameObject bubble = Instantiate(bubbleAsset);
			bubble.name = "bubble-" + _toyNames[i];
			bubble.SetActive(true);
			GameObject asset = holder.GetGameObject(_toyNames[i]);
			// Passing false keeps the bubble's local transform, so it sits relative to its toy.
			bubble.transform.SetParent(asset.transform, false);
			ParticleGroup bubbleParticles = GetPoppingEffect(bubble);
			particleController.AddParticleKey(_toyNames[i]);
			GetComponent<ParticleHolder>().AddParticleGroup(_toyNames[i], bubbleParticles);
			_bubbles[i] = bubble;
		}
		GameObject spinner = GetComponent<ObjectHolder>().GetGameObject("spinner");
		Rotator rotator = spinner.AddComponent<Rotator>();
		rotator.Axis = new Vector3(1, 0, 0);
		rotator.RotationalVelocity = 80f;
	}

	private GameObject GetBubble(string toy) {
		for (int i = 0; i < _toyNames.Length; i++) {
			if (toy.Equals(_toyNames[i])) return _bubbles[i];
		}
		Debug.LogError("Tried to request a bubble with a invalid toy name.");
		return null;
	}

	private ParticleGroup GetPoppingEffect(GameObject bubbleParent) {
		ParticleGroup[] particles = bubbleParent.GetComponentsInChildren<ParticleGroup>(true);
		if (particles.Length > 0) return particles[0];
		Debug.LogError("No particle group found for bubble");
		return null;
	}

	private void SetBubbleRendering(GameObject bubble, bool yesNo) {
		MeshRenderer[] meshRenderers = bubble.GetComponentsInChildren<MeshRenderer>(true);
		if (meshRenderers.Length > 0) meshRenderers[0].enabled = yesNo;
		else Debug.LogError("No mesh renderer found for bubble");
	}

	private void SetBubblesToDefaultPos() {
		Debug.Log("---------- Set Bubble Pos");
		ObjectHolder holder = GetComponent<ObjectHolder>();
		for (int i = 0; i < holder.GameObjects.Count; i++) {
			for (int j = 0; j < _toyNames.Length; j++) {
				if (holder.GameObjects[i].key == _toyNames[j]) {
					// Moves each toy object, and the bubble parented to it, back to where it was
					// when the character became visible. Before any SetVisible the array holds
					// zero vectors.
					holder.GameObjects[i].gameObject.transform.localPosition = _initialBubblePositions[j];
				}
			}
		}
	}

	private void InitDefaultBubblePos() {
		Debug.Log("---------- Init Bubble Pos");
		ObjectHolder holder = GetComponent<ObjectHolder>();
		for (int i = 0; i < holder.GameObjects.Count; i++) {
			for (int j = 0; j < _toyNames.Length; j++) {
				if (holder.GameObjects[i].key == _toyNames[j]) {
					_initialBubblePositions[j] = holder.GameObjects[i].gameObject.transform.localPosition;
				}
			}
		}
	}
}
