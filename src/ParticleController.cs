/*
 * Keeps a list of registered particle keys and drives the matching ParticleGroup components
 * fetched from holder. The index-based pause, stop, resume and reset calls cover only registered
 * keys, while Play and StopEmit take any key the holder knows.
 */
using System.Collections.Generic;

using UnityEngine;


public class ParticleController : MonoBehaviour {

    [HideInInspector]
    public ParticleHolder holder;

    private List<string> _particleKeys;
    
    /// <summary>
    /// Created on first read, so it is never null.
    /// </summary>
    public List<string> particleKeys {
        get {
            if(_particleKeys == null) {
                this._particleKeys = new List<string>();
            } 
            return _particleKeys; 
        }
    }


    #region ---- controls ----

    public void ClearParticleKeys() {
        particleKeys.Clear();
    }

    public void AddParticleKey(string key) {
        particleKeys.Add(key);
    }


    public void PauseParticles() {
        for (int i = 0; i < particleKeys.Count; i++) {
            GetParticles(i).Pause();
        }
    }

    public void StopParticles() {
        if(particleKeys != null) {
            for (int i = 0; i < particleKeys.Count; i++) {
                GetParticles(i).Stop();
            }
        }
    }

    public void ResumeParticles() {
        for (int i = 0; i < particleKeys.Count; i++) {
            GetParticles(i).Resume();
        }
    }

    /// <summary>
    /// Each group is cleared and frozen by Reset, then Pause holds its playback speed at 0 until
    /// resumed.
    /// </summary>
    public void ResetParticles() {
        for (int i = 0; i < particleKeys.Count; i++) {
            GetParticles(i).Reset();
            GetParticles(i).Pause();
        }
    }

    public void StopEmit(string key) {
        GetParticles(key).StopEmit();
    }

    public void Play(string key) {
        GetParticles(key).Play();
    }


    public ParticleGroup GetParticles(int particleIndex) {
        return GetParticles(this.particleKeys[particleIndex]);
    }

    /// <summary>
    /// An unknown key makes the holder log and return null.
    /// </summary>
    public ParticleGroup GetParticles(string key) {
        return holder.GetParticles(key);
    }
    #endregion
}
