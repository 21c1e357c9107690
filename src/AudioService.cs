using UnityEngine;

/// <summary>
/// Plays the interface sounds on one AudioSource. A missing clip plays nothing.
/// </summary>
public class AudioService : Service<AudioService>
{
	public AudioSource audioSource;
	public AudioClip buttonClickClip;
	public AudioClip stopRecordingClip;

	protected override void InitService()
	{
		if (this.audioSource == null)
		{
			this.audioSource = this.gameObject.AddComponent<AudioSource>();
		}
	}

	public void PlayButtonClick()
	{
		this.PlayOneShot(this.buttonClickClip);
	}

	public void PlayStopRecordingSound()
	{
		this.PlayOneShot(this.stopRecordingClip);
	}

	public void PlayOneShot(AudioClip clip)
	{
		if (clip != null)
		{
			this.audioSource.PlayOneShot(clip);
		}
	}
}
