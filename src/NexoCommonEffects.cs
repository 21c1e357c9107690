/*
 * Plays one-shot clips by giving each its own child GameObject with an AudioSource under
 * AudioSourceHolder, and destroys those children once their playback time reads 0. Pause, Resume
 * and Stop act on every current child and forward the same call to ShieldView; Stop also destroys
 * the children.
 */
using UnityEngine;

public class NexoCommonEffects : MonoBehaviour {


    public Transform AudioSourceHolder;
    public AudioClip PowerUp;
    public AudioClip ShieldDownload;
    public AudioClip ShieldDownloaded;

    public ShieldView ShieldView;

    /// <summary>
    /// Runs every frame: any AudioSource under the holder whose time is exactly 0 counts as done,
    /// and its GameObject is destroyed.
    /// </summary>
    protected void Update() {
        AudioSource[] audioSources =
            AudioSourceHolder.GetComponentsInChildren<AudioSource>();

        foreach(var audioSource in audioSources) {
            if(audioSource.time == 0f) {
                Destroy(audioSource.gameObject);
            }
        }
    }


    protected void PlayAudioClip(AudioClip clip) {
        GameObject newAudioSource = new GameObject();
        newAudioSource.transform.parent = this.AudioSourceHolder;
        newAudioSource.name = "AudioSource_" + clip.name;
        AudioSource audio = newAudioSource.AddComponent<AudioSource>();
        audio.clip = clip;
        audio.Play();
        // The clip must not be null, since its name is read; time is nudged to 0.001 after Play so
        // the new source does not read 0 and get destroyed by Update before it advances.
        audio.playOnAwake = false;
        audio.time = 0.001f;
    }

    public void PlayPowerUp() {
        PlayAudioClip(PowerUp);
    }

    public void PlayShieldDownload() {
        PlayAudioClip(ShieldDownload);
    }

    public void PlayShieldDownloaded() {
        PlayAudioClip(ShieldDownloaded);
    }


    public void Pause() {
        AudioSource[] audioSources =
            AudioSourceHolder.GetComponentsInChildren<AudioSource>();

        foreach(var audioSource in audioSources) {
            audioSource.Pause();
        }
        ShieldView.Pause();
    }

    public void Stop() {
        AudioSource[] audioSources =
            AudioSourceHolder.GetComponentsInChildren<AudioSource>();

        foreach(var audioSource in audioSources) {
            audioSource.Stop();
            Destroy(audioSource.gameObject);
        }

        ShieldView.Stop();
    }

    public void Resume() {
        AudioSource[] audioSources =
            AudioSourceHolder.GetComponentsInChildren<AudioSource>();

        foreach(var audioSource in audioSources) {
            audioSource.UnPause();
        }
        ShieldView.Resume();
    }
}
