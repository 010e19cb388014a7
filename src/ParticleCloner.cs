using UnityEngine;

/// <summary>
/// Particle cloner. 
/// uses this for spells involves user picion, each players get different spell color
/// </summary>
public class ParticleCloner : MonoBehaviour 
{
    /// <summary>
    /// One copy of the base system is made per material. The base system itself stays as it is and
    /// plays alongside the copies.
    /// </summary>
    public Material[] materials;
    public ParticleSystem baseParticleSystem;

	// Use this for initialization
	void Start () 
    {
	    foreach(Material m in materials)
        {
            ParticleSystem particle = (ParticleSystem)Instantiate(baseParticleSystem);
            particle.transform.parent = baseParticleSystem.transform.parent;
            particle.transform.position = baseParticleSystem.transform.position;
            // renderer.material gives each copy its own material instance.
            particle.renderer.material = m;
        }
	}
}
