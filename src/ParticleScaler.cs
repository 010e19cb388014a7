using UnityEngine;

/// <summary>
/// Particle scaler. sets the size and speed of the particles
/// </summary>
public class ParticleScaler : MonoBehaviour 
{
    public float scale = 1f;

	// Use this for initialization
	void Start () 
    {
        // This multiplies the prefab values once at startup.
        setScale(scale);
    }

    /// <summary>
    /// Sets the scale
    /// </summary>
    /// <param name="scale"></param>
    public void setScale(float scale )
    {
        this.scale = scale;
        ParticleSystem[] systems = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach( ParticleSystem p in systems )
        {
            // The scale multiplies the current values, so calling this repeatedly compounds. For
            // example, setScale(2) twice gives 4× the original size.
            p.startSize *= scale;
            p.startSpeed *= scale;
        }
    }
}
