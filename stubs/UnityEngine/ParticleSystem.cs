// Stand-in for the Unity engine's ParticleSystem (UnityEngine): play / pause / stop state, emission
// switch, playback speed, and a tiny simulation (particles emitted at emissionRate while playing, aged
// each frame, removed when their lifetime ends) that GetParticles / SetParticles read and write.
// Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Behaviour
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float lifetime;
			public float startLifetime;
			public uint randomSeed;
			public Color32 color;
		}

		// Per-instance particles live in a holder that knows its owner, so an Instantiate clone
		// (a shallow field copy) makes its own list instead of sharing the original's.
		sealed class State
		{
			public object owner;
			public readonly List<Particle> particles = new List<Particle>();
		}

		static readonly System.Random seeds = new System.Random();

		State state;
		bool playing;
		bool paused;
		float toEmit;

		public int maxParticles = 1000;
		public float emissionRate = 10f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public bool enableEmission = true;
		public float playbackSpeed = 1f;
		public float time;

		List<Particle> Particles
		{
			get
			{
				if (state == null || state.owner != (object)this) state = new State { owner = this };
				return state.particles;
			}
		}

		public int particleCount { get { return Particles.Count; } }
		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused && Particles.Count == 0; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		/// <summary>Starts emitting, or resumes when paused.</summary>
		public void Play(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) { ps.playing = true; ps.paused = false; }
		}

		public void Pause(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) if (ps.playing) ps.paused = true;
		}

		/// <summary>Stops emitting; particles already out live out their lifetime.</summary>
		public void Stop(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) { ps.playing = false; ps.paused = false; ps.time = 0f; }
		}

		public void Clear(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) ps.Particles.Clear();
		}

		/// <summary>Copies the live particles into the array; returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			var list = Particles;
			int count = System.Math.Min(list.Count, particles.Length);
			list.CopyTo(0, particles, 0, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			var list = Particles;
			list.Clear();
			for (int i = 0; i < size && i < particles.Length && i < maxParticles; i++) list.Add(particles[i]);
		}

		void Update()
		{
			if (paused) return;
			float dt = Time.deltaTime * playbackSpeed;
			var list = Particles;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				var p = list[i];
				p.lifetime -= dt;
				p.position += p.velocity * dt;
				if (p.lifetime <= 0f) list.RemoveAt(i);
				else list[i] = p;
			}
			if (!playing) return;
			time += dt;
			if (!enableEmission) return;
			toEmit += emissionRate * dt;
			for (; toEmit >= 1f; toEmit -= 1f)
			{
				if (list.Count >= maxParticles) continue;
				list.Add(new Particle
				{
					position = transform.position,
					lifetime = startLifetime,
					startLifetime = startLifetime,
					randomSeed = (uint)seeds.Next(),
					color = startColor,
				});
			}
		}
	}
}
