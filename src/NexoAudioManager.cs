/*
 * Singleton that owns the animation audio sources: each Play method starts one source, and pause,
 * stop and resume act on the group collected in Awake.
 */
using UnityEngine;
using System.Collections.Generic;


public class NexoAudioManager : MySingleton<NexoAudioManager> {

    public AudioSource PowerUp;
    public AudioSource ShieldCharge;
    public AudioSource SecondaryAnimSound;
    public AudioSource ShieldDownload;
    public AudioSource ShieldDownloaded;
    public AudioSource SwordTornado;


    /// <summary>
    /// Filled in Awake with five of the six sources; SwordTornado is not added, so the pause, stop
    /// and resume calls leave it alone.
    /// </summary>
    private List<AudioSource> sources = new List<AudioSource>();
    private List<AudioSource> pausedSources = new List<AudioSource>();


    public void Awake() {
        sources.Add(PowerUp);
        sources.Add(ShieldCharge);
        sources.Add(SecondaryAnimSound);
        sources.Add(ShieldDownload);
        sources.Add(ShieldDownloaded);
    }

    public void PlayPowerUp() {
        PowerUp.Play();
    }

    public void PlayShieldCharge() {
        ShieldCharge.Play();
    }

    public void PlaySecondaryAnimSound() {
        SecondaryAnimSound.Play();
    }

    public void PlayShieldDownload() {
        ShieldDownload.Play();
    }

    public void PlayShieldDownloaded() {
        ShieldDownloaded.Play();
    }

    public void PlaySwordTornadoSound() {
        SwordTornado.Play();
    }

    /// <summary>
    /// Only sources playing at that moment are recorded, so ResumeAnimSounds restarts exactly those
    /// and not ones that had already finished.
    /// </summary>
    public void PauseAnimSounds() {
        foreach(var source in sources) {
            if(source.isPlaying) {
                pausedSources.Add(source);
                source.Pause();
            }
        }
    }

    public void StopAnimSounds() {
        foreach(var source in sources) {
            source.Stop();
        }
        // Clearing here keeps a later ResumeAnimSounds from restarting sounds that were stopped.
        pausedSources.Clear();
    }

    public void ResumeAnimSounds() {
        foreach(var source in pausedSources)
            source.Play();
        pausedSources.Clear();
    }

}
