/*
 * Recolours the tornado's live particles each frame after they update. Red holds the lifetime
 * ratio, green a per-particle random speed, blue a per-particle random value, and alpha the curve
 * value at that ratio. The buffer is sized once from maxParticles in Awake.
 */
using System;
using UnityEngine;

public class TornadoParticles : MonoBehaviour
{
	public ParticleSystem Tornado;
	public AnimationCurve AlphaCurve;
	public float MinSpeed;
	public float MaxSpeed;

	// cache array of particles before modifying it.
	private ParticleSystem.Particle[] _particles;
	private Color _tmpColor;

	public void Awake()
	{
		    _particles = new ParticleSystem.Particle[Tornado.maxParticles];
		    _tmpColor = Color.black;
	}

	public void LateUpdate()
	{
		    Tornado.GetParticles(_particles);
		    for (int i = 0; i < Tornado.particleCount; i++)
		    {
			       // For example, lifetime 2 and startLifetime 4 give 0.5 for red and for the
			       // curve lookup.
			       float normalizedLifetime = _particles[i].lifetime / _particles[i].startLifetime;
			       _tmpColor.r = normalizedLifetime;
			       // Seeding from the particle's own seed makes the two Range calls return the
			       // same numbers every frame for that particle.
			       UnityEngine.Random.seed = (int)(_particles[i].randomSeed); // reset random sequence every frame to avoid position jump
			       _tmpColor.g = UnityEngine.Random.Range(MinSpeed, MaxSpeed);
			       _tmpColor.b = UnityEngine.Random.Range(0f, 1f);
			       _tmpColor.a = AlphaCurve.Evaluate(normalizedLifetime);
			       _particles[i].color = _tmpColor;
		    }
		    Tornado.SetParticles(_particles, Tornado.particleCount);
	}

}
