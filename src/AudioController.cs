/*
 * Plays, pauses and stops audio layers, where each layer index selects a key in sourceKeys and the
 * assigned AudioHolder resolves keys to sources and clips. Every method does nothing while holder
 * is null.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioController : MonoBehaviour 
{
	public List<string> sourceKeys;

	[HideInInspector] public AudioHolder holder;

	List<AudioSource> pausedSources = new List<AudioSource>();

	public void PlayClipOnLayer(int layerInd, string clipKey)
	{
		if (holder == null)
			return;
		GetSource(layerInd).clip = GetClip(clipKey);
		GetSource(layerInd).Play();
	}

	/// <summary>
	/// Only sources that are playing are recorded, so ResumeAnimSounds restarts just those.
	/// </summary>
	public void PauseAnimSounds()
	{
		if (holder == null)
			return;
			
		for (int i = 0; i < sourceKeys.Count; ++i)
		{
			var source = GetSource(i);
			if (source.isPlaying)
			{
				pausedSources.Add(source);
				source.Pause();
			}
		}
	}

	public void StopAnimSounds()
	{
		if (holder == null)
			return;
			
		for (int i = 0; i < sourceKeys.Count; ++i)
		{
			GetSource(i).Stop();
		}

		// The paused list is cleared, so a later resume cannot restart stopped sources.
		pausedSources.Clear();
	}

	public void ResumeAnimSounds()
	{
		if (holder == null)
			return;
			
		for (int i = 0; i < pausedSources.Count; ++i)
		{
			pausedSources[i].Play();
		}

		pausedSources.Clear();
	}

	AudioSource GetSource(int layerIndex)
	{
		// layerIndex must be within sourceKeys.
		return holder.GetSource(sourceKeys[layerIndex]);
	}

	AudioSource GetSource(string key)
	{
		return holder.GetSource(key);
	}

	AudioClip GetClip(string key)
	{
		return holder.GetClip(key);
	}
}
