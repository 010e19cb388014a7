using UnityEngine;

/// <summary>
/// Cycles the tint of this object's material through the hues, for the foil look of units with a
/// trait.
/// </summary>
public class ColorChange : MonoBehaviour
{
    public string colorName = "_Color";
    /// <summary>
    /// Seconds for one full cycle.
    /// </summary>
    public float cycleTime = 3f;

    private float time;

    void Update()
    {
        time = Mathf.Repeat(time + Time.deltaTime, cycleTime);
        if (renderer != null)
        {
            renderer.material.SetColor(colorName, Hue(time / cycleTime));
        }
    }

    /// <summary>
    /// Fully saturated colour at hue h (0 to 1): red, yellow, green, cyan, blue, magenta, red.
    /// </summary>
    private static Color Hue(float h)
    {
        float r = Mathf.Clamp01(Mathf.Abs(h * 6f - 3f) - 1f);
        float g = Mathf.Clamp01(2f - Mathf.Abs(h * 6f - 2f));
        float b = Mathf.Clamp01(2f - Mathf.Abs(h * 6f - 4f));
        return new Color(r, g, b, 1f);
    }
}
