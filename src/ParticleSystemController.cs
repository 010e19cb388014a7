using UnityEngine;

/// <summary>
/// Sets scale of the objects with the particle system and also changes their starting values depending on scale
/// </summary>
public class ParticleSystemController : MonoBehaviour 
{
	[SerializeField]
	private Color targetColor;
	private float interpolationTime;
	private ParticleSystem[] particleSystems;
	private float[] originalStartSize;
	private Color[] originalStartColor;
    private float prevFrameInterpolationTime;
	
	[SerializeField]
	[EnumFlagsField]
	private ParticleField scaleWithTransform = ParticleField.None;

	[EnumFlagsField]
	[SerializeField]
	private ParticleField interpolate = ParticleField.None;

	private float prevFrameScale = 1f;

    // modifier flag: align these to the values in the particle field script
    [System.Flags]
    private enum ParticleField
    {
        /// <summary>
        /// None is 1, not 0, so it is a real bit; the checks below never test it.
        /// </summary>
        None = 1,
        EmissionRate = 2,
        GravityModifier = 4,
        PlaybackSpeed = 8,
        StartDelay = 16,
        StartLifetime = 32,
        StartRotation = 64,
        StartSize = 128,
        StartSpeed = 256,
        StartColor = 512,
    }
	/// <summary>
	/// This is a colour blend factor for Color.Lerp. Values outside 0 to 1 are clamped by Lerp.
	/// </summary>
	public float InterpolationTime
	{
		set { interpolationTime = value;}
	}
    /// <summary>
    /// Unity start
    /// </summary>
	void Start () 
	{
		particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        originalStartSize = new float[particleSystems.Length];
        originalStartColor = new Color[particleSystems.Length];

		for(int i = 0; i < particleSystems.Length; i++)
		{
			// Originals are captured once so that scaling and colouring are always computed from
			// them, never compounded. Systems added after Start are not tracked.
			originalStartSize[i] = particleSystems[i].startSize;
            originalStartColor[i] = particleSystems[i].startColor;
		}
	}
	
    /// <summary>
    /// Unity Update
    /// </summary>
	void Update()
	{
		// Only lossyScale.x is used; the x axis is treated as the uniform scale.
		if(prevFrameScale != transform.lossyScale.x)
		{
			prevFrameScale = transform.lossyScale.x;
			Scale(transform.lossyScale.x);
		}
        // The change check means setting the same value twice does no work. The first update runs
        // only once the value differs from 0.
        if (prevFrameInterpolationTime != interpolationTime)
        {
            prevFrameInterpolationTime = interpolationTime;
            Interpolate();
        }
	}

    /// <summary>
    /// Changes the particles colour
    /// </summary>
    void Interpolate()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            ParticleSystem particle = particleSystems[i];

            if ((interpolate & ParticleField.StartColor) > 0)
            {
                particle.startColor = Color.Lerp(originalStartColor[i], targetColor, interpolationTime);
            }

            ModifyParticles(particle);
        }
    }

    /// <summary>
    /// Scale the particle
    /// </summary>
    void Scale(float scale)
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            ParticleSystem particle = particleSystems[i];

            if ((scaleWithTransform & ParticleField.StartSize) > 0)
            {
                particle.startSize = originalStartSize[i] * scale;
            }

            ModifyParticles(particle);
        }
    }

	/// <summary>
	/// Takes a particle system and sets all of the currently existing particles to have the same values as the particle system.
	/// </summary> 
	private void ModifyParticles(ParticleSystem system)
	{
		// Rewriting live particles makes changes apply to particles already emitted, not only to
		// new ones.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[system.particleCount];
		system.GetParticles(particles);
		
		for(int i = 0; i < particles.Length; i++)
		{
			if((scaleWithTransform & ParticleField.StartLifetime) > 0)
			{
				// This is gated by the scaleWithTransform flags, yet Scale itself never changes
				// startLifetime.
				particles[i].startLifetime = system.startLifetime;
			}
			
			if((scaleWithTransform & ParticleField.StartSize) > 0)
			{
				particles[i].size = system.startSize;
			}
			
			if((interpolate & ParticleField.StartColor) > 0)
			{
				particles[i].color = system.startColor;
			}
		}
		
		system.SetParticles(particles, particles.Length);
	}

    /// <summary>
    /// Sets the animation time.
    /// </summary>
    public void SetAnimationTime(float time)
    {
        Animator anim = GetComponent<Animator>();
        // Jumps to normalized time on layer 0 of the "Main" state. Update(0) applies that pose in
        // this frame without advancing time.
        anim.Play("Main", 0, time);
        anim.Update(0);
    }

    /// <summary>
    /// Plays the particle
    /// </summary>
    public void PlayAll()
    {
        // This depends on Start having filled particleSystems; calling it earlier throws.
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }
}
