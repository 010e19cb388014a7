/*
 * While the attached particle system plays, its renderer gets a randomly chosen entry from
 * materials on every frame.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class MultiParticles : MonoBehaviour
{
    public Material[] materials;
    protected ParticleSystem particleSystem;
    
    void Start()
    {
        particleSystem = gameObject.GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if(particleSystem != null && particleSystem.isPlaying)
        {
            // The upper bound is excluded, so i is always a valid index into a non-empty array.
            int i = Random.Range(0, materials.Length);
            particleSystem.renderer.material = this.materials[i];
        }
    }
}
