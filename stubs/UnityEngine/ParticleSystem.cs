// Stand-in for the Unity engine's ParticleSystem (UnityEngine): play / stop state, emission switch,
// playback speed, and a tiny simulation (10 particles a second emitted while playing, aged each frame,
// removed when their 5 s lifetime ends) that GetParticles / SetParticles read and write. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Behaviour
	{
		public struct Particle
		{
			public float lifetime;
			public float startLifetime;
			public uint randomSeed;
			public Color32 color;
		}

		const float EmissionRate = 10f, StartLifetime = 5f;
		static readonly System.Random seeds = new System.Random();

		List<Particle> particles = new List<Particle>();
		bool playing;
		float toEmit;

		public int maxParticles = 1000;
		public bool enableEmission = true;
		public float playbackSpeed = 1f;
		public float time;

		public int particleCount { get { return particles.Count; } }
		public bool isPlaying { get { return playing; } }

		IEnumerable<ParticleSystem> Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public void Play(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) ps.playing = true;
		}

		/// <summary>Stops emitting; particles already out live out their lifetime.</summary>
		public void Stop(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) { ps.playing = false; ps.time = 0f; }
		}

		public void Clear(bool withChildren = true)
		{
			foreach (var ps in Systems(withChildren)) ps.particles.Clear();
		}

		/// <summary>Copies the live particles into the array; returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			int count = System.Math.Min(this.particles.Count, particles.Length);
			this.particles.CopyTo(0, particles, 0, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			this.particles.Clear();
			for (int i = 0; i < size && i < particles.Length && i < maxParticles; i++) this.particles.Add(particles[i]);
		}

		void Update()
		{
			float dt = Time.deltaTime * playbackSpeed;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				var p = particles[i];
				p.lifetime -= dt;
				if (p.lifetime <= 0f) particles.RemoveAt(i);
				else particles[i] = p;
			}
			if (!playing) return;
			time += dt;
			if (!enableEmission) return;
			toEmit += EmissionRate * dt;
			for (; toEmit >= 1f; toEmit -= 1f)
			{
				if (particles.Count >= maxParticles) continue;
				particles.Add(new Particle { lifetime = StartLifetime, startLifetime = StartLifetime, randomSeed = (uint)seeds.Next() });
			}
		}
	}
}
