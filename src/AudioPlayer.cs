using UnityEngine;

/// <summary>
/// Plays the app's named interface sounds. clips holds one clip per AudioClipName, in its order;
/// a missing clip plays nothing.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public enum AudioClipName
	{
		TakePhoto,
		CameraButtonAppear,
		GalleryGoFullScreen,
		GalleryContentSelect,
		SaveFinished,
		DeleteFinished
	}

	public AudioClip[] clips;
	public AudioSource audioSource;

	void Awake()
	{
		if (this.audioSource == null)
		{
			this.audioSource = this.gameObject.AddComponent<AudioSource>();
		}
	}

	/// <summary>
	/// A one-shot plays over whatever is sounding; otherwise the clip replaces the one playing.
	/// </summary>
	public void PlayAudioClip(AudioClipName clipName, bool oneShot)
	{
		int index = (int)clipName;
		if (this.clips == null || index >= this.clips.Length || this.clips[index] == null)
		{
			return;
		}

		if (oneShot)
		{
			this.audioSource.PlayOneShot(this.clips[index]);
		}
		else
		{
			this.audioSource.clip = this.clips[index];
			this.audioSource.Play();
		}
	}
}
