/*
 * Controls every ParticleSystem under one object, inactive children included, as one unit. Pause
 * and Resume set playback speed to 0 or 1 instead of stopping, Play restarts from time 0 with
 * emission on, Reset clears and freezes, Stop clears and deactivates the object, and StopEmit only
 * halts emission.
 */
using UnityEngine;


public class ParticleGroup : MonoBehaviour {

    private ParticleSystem[] particles;

    public virtual void Start()
    {
        InitProperties();
    }

    public void InitProperties() {
        particles = GetComponentsInChildren<ParticleSystem>(true);   
    }
    
    public virtual void Reset() {
        // Each public call builds the cache if it is missing, since Start only runs once the
        // object is active and a group may be driven before that.
        if(this.particles == null) {
            InitProperties();
        } 
        for (int i = 0; i < particles.Length; i++) {
            particles[i].playbackSpeed = 0;
            particles[i].time = 0;
            particles[i].enableEmission = false;
            particles[i].Clear();
        }
    }

    public virtual void Play() {
        if(this.particles == null) {
            InitProperties();
        }
        gameObject.SetActive(true);
        for (int i = 0; i < particles.Length; i++) {
            particles[i].playbackSpeed = 1;
            particles[i].time = 0;
            particles[i].enableEmission = true;
            particles[i].Play();
        }
    }

    public virtual void Resume() {
        if(this.particles == null) {
            InitProperties();

        }
        for (int i = 0; i < particles.Length; i++) {
            particles[i].playbackSpeed = 1;
        }
    }

    public virtual void Pause() {
        if(this.particles == null) {
            InitProperties();

        }
        for (int i = 0; i < particles.Length; i++) {
            particles[i].playbackSpeed = 0;
        }
    }

    public virtual void Stop() {
        // The object is deactivated before clearing; Play is what reactivates it.
        gameObject.SetActive(false);
        if(this.particles == null) {
            InitProperties();
        }
        for (int i = 0; i < particles.Length; i++) {
            particles[i].Clear();
        }
    }

    public virtual void StopEmit() {
        if(this.particles == null) {
            InitProperties();
        }
        for (int i = 0; i < particles.Length; i++) {
            particles[i].enableEmission = false;
        }
    }
}
