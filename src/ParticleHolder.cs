/*
 * Maps string keys to ParticleGroup components from an inspector list, built into a dictionary on
 * first use, and lets groups be added or replaced at runtime.
 */
using System.Collections.Generic;

using UnityEngine;


public class ParticleHolder : MonoBehaviour {

	[System.Serializable]
    public class DictionaryEntryParticle {
	    public string key;
	    public ParticleGroup particles;
	}

	public List<DictionaryEntryParticle> ParticleSystems;

	private Dictionary<string, ParticleGroup> particlesDict;

    #region Initialization
    public void LazyInitDict() {
        if (particlesDict == null) {
            particlesDict = new Dictionary<string, ParticleGroup>();
            foreach(DictionaryEntryParticle entry in ParticleSystems)
            {
                // A key repeated in the list throws here.
                particlesDict.Add(entry.key, entry.particles);
            }
        }
    }
    #endregion

	public ParticleGroup GetParticles(string key) {
        LazyInitDict();

        ParticleGroup particles = null;
        if (!particlesDict.TryGetValue(key, out particles)) {
            Debug.Log("Holder does not contain particle system for key: " + key);
        }

        return particles;
    }

    public void AddParticleGroup(string key, ParticleGroup particles) {
        // The indexer needs the dictionary, and building it first loads the list entries so this
        // key overwrites any same-named one instead of being lost.
        LazyInitDict();

        particlesDict[key] = particles;
    }
}
