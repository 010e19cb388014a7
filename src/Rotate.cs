using UnityEngine;

/// <summary>
/// Spins this object about its up axis while enabled, as store crates do on display.
/// </summary>
public class Rotate : MonoBehaviour
{
    /// <summary>
    /// Degrees per second.
    /// </summary>
    public float speed = 45f;

    public void setEnabled(bool enabled)
    {
        this.enabled = enabled;
    }

    void Update()
    {
        transform.Rotate(Vector3.up, speed * Time.deltaTime);
    }
}
