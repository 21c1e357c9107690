/*
 * Serialized key/value lists are turned into dictionaries on the first lookup, then used for
 * source and clip queries.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioHolder : MonoBehaviour 
{
	[System.Serializable]
	public class DictionaryEntryClip
	{
		public string key;
		public AudioClip clip;
	}

	[System.Serializable]
	public class DictionaryEntrySources
	{
		public string key;
		public AudioSource source;
	}

	public List<DictionaryEntryClip> AudioClips;
	public  List<DictionaryEntrySources> AudioSources;

	Dictionary<string, AudioClip> clipDict;
	Dictionary<string, AudioSource> sourceDict;

	/// <summary>
	/// Each dictionary is built only once, so list edits made after the first lookup are not seen.
	/// Dictionary.Add throws on a duplicate or null key.
	/// </summary>
	public void LazyInitDict()
	{
		if (clipDict == null)
		{
			clipDict = new Dictionary<string, AudioClip>();
			foreach (DictionaryEntryClip pair in AudioClips)
			{
				clipDict.Add(pair.key, pair.clip);
			}
		}

		if (sourceDict == null)
		{
			sourceDict = new Dictionary<string, AudioSource>();
			foreach (DictionaryEntrySources pair in AudioSources)
			{
				sourceDict.Add(pair.key, pair.source);
			}
		}
	}

	public AudioSource GetSource(string key)
	{
		LazyInitDict();

		AudioSource source = null;
		// A missing key is logged and null is returned, so callers must handle null.
		if (!sourceDict.TryGetValue(key, out source))
		{
			Debug.Log("Holder does not contain audio source for key: " + key);
		}

		return source;
	}

	public AudioClip GetClip(string key)
	{
		LazyInitDict();
		
		AudioClip clip = null;
		if (!clipDict.TryGetValue(key, out clip))
		{
			Debug.Log("Holder does not contain audio clip for key: " + key);
		}
		
		return clip;
	}
}
