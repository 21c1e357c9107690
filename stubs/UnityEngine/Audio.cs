// Stand-in for the Unity engine's audio (UnityEngine): AudioSource as a small play-state machine (no
// sound; its time advances each frame and a clip ends after its length), AudioClip (a name and a
// length) and AudioListener (global volume).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal float length { get; private set; }

		/// <summary>Host side: a silent clip of the given length in seconds.</summary>
		public static AudioClip Create(string name, float length)
		{
			return new AudioClip { name = name, length = length };
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		bool paused;
		float oneShotLeft;

		public AudioClip clip;
		public float volume = 1f;
		public bool playOnAwake = true;
		public float time;

		public bool isPlaying { get { return !paused && (playing || oneShotLeft > 0f); } }

		/// <summary>Starts the clip from the beginning, or resumes it when paused.</summary>
		public void Play()
		{
			if (clip == null) return;
			if (!(paused && playing)) time = 0f;
			paused = false;
			playing = true;
		}

		public void Pause()
		{
			if (isPlaying) paused = true;
		}

		public void UnPause()
		{
			paused = false;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			oneShotLeft = 0f;
			time = 0f;
		}

		public void PlayOneShot(AudioClip shot)
		{
			if (shot == null) return;
			oneShotLeft = Mathf.Max(oneShotLeft, shot.length);
		}

		void Update()
		{
			if (paused) return;
			if (oneShotLeft > 0f) oneShotLeft -= Time.deltaTime;
			if (!playing) return;
			if (clip == null) { playing = false; time = 0f; return; }
			time += Time.deltaTime;
			if (time < clip.length) return;
			playing = false;
			time = 0f;
		}
	}
}
