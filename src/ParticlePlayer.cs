/*
 * Plays one particle system, an array of them, or a random array entry, and can toggle them on and
 * off. A particle that belongs to a loaded scene plays in place. Otherwise
 * StreetUtils.InstantiateParticle creates an instance under particleParent, and with reuseParticle
 * that instance replaces the stored reference so later plays reuse it. Initialize fills in the
 * parent and the single particle from this object when they are unset. isPlaying drives
 * TogglePlay. Play and PlayRandom set it to true, so a following TogglePlay stops.
 */
using System;
using UnityEngine;

public class ParticlePlayer : MonoBehaviour
{
	[SerializeField]
	private bool playWithChildren = true;
	[SerializeField]
	private bool clearOnStop = true;
    [SerializeField]
    private ParticleSystem particle;
    [SerializeField]
    private ParticleSystem[] particles;
    [SerializeField]
    private Transform particleParent;
    [SerializeField]
    [Tooltip("if particle is a prefab, and didn't have AutoDestroy , you needn't to create new instance every time to play particle")]
    private bool reuseParticle;

    /// <summary>
    /// Last instance created for the single particle; TogglePlay stops this rather than the prefab
    /// it came from.
    /// </summary>
    private ParticleSystem particleInstance;
    private ParticleSystem particleInstances;
    
    /// <summary>
    /// Set only by TogglePlay, and it makes PlayParticleInstance clear and rewind the system before
    /// playing.
    /// </summary>
    private bool isTogglePlay;
    private bool isPlaying;
    private bool initialized;

    void Initialize()
    {
        if (initialized)
            return;

        initialized = true;

        if(particleParent == null)
            particleParent = transform;

        if(particle == null)
            particle = GetComponent<ParticleSystem>();
    }

    public void Play()
    {
        Initialize();

        isPlaying = true;
        isTogglePlay = false;

        if (particle != null)
            PlayParticle(particle, -1);

        if (particles != null && particles.Length > 0)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i] != null)
                    PlayParticle(particles[i], i);
            }
        }
    }

    public void TogglePlay()
    {
        Initialize();

        isTogglePlay = true;

        if (particle != null)
        {
            if (isPlaying)
                StopParticle(particleInstance != null ? particleInstance : particle);
            else
                PlayParticle(particle, -1);
        }

        if (particles != null && particles.Length > 0)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                if (particles[i] != null)
                {
                    if (isPlaying)
                        StopParticle(particles[i]);
                    else
                        PlayParticle(particles[i], i);
                }
            }
        }

        // Flipped after the loops so every entry in one call goes the same way.
        isPlaying = !isPlaying;
    }

    public void PlayRandom()
    {
        Initialize();

        isPlaying = true;
        isTogglePlay = false;

        if (particles != null && particles.Length > 0)
        {
            // The upper bound is exclusive for integers: with three entries the index is 0, 1 or
            // 2.
            int i = UnityEngine.Random.Range(0, particles.Length);

            ParticleSystem part = particles[i];
            if(part != null)
                PlayParticle(part, i);
        }
    }

	void StopParticle (ParticleSystem particle)
	{
		if(clearOnStop)
	        particle.Clear();

        particle.Stop();
	}

    void PlayParticle (ParticleSystem particle, int index)
    {
        // A prefab asset's GameObject is in no loaded scene, so its scene has no roots and it is
        // instantiated instead.
        if (particle.gameObject.scene.rootCount > 0)
        {
            PlayParticleInstance(particle);
        }
        else
        {
            var newParticle = StreetUtils.InstantiateParticle(particle, particleParent);

            // Index -1 stands for the single particle field rather than an array slot.
            if (index < 0)
                particleInstance = newParticle;

            if (reuseParticle)
            {
                if (index < 0)
                    this.particle = newParticle;
                else
                    this.particles[index] = newParticle;
            }

            PlayParticleInstance(newParticle);
        }
    }
    
    void PlayParticleInstance(ParticleSystem particle)
    {
        if (isTogglePlay)
        {
			particle.Clear(playWithChildren);
            // Simulating zero time with restart set rewinds the system, so a toggled play starts
            // fresh.
            particle.Simulate(0, true, true);
        }

		particle.Play(playWithChildren);
    }
}
