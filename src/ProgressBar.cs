/*
 * Thin wrapper over a GaugeBar with an optional "value/max" text label. The gauge is required; the
 * label may be missing.
 */
using UnityEngine;

using System;

/// <summary>
/// Serializable reference type for a ProgressBar.
/// </summary>
[System.Serializable]
public class Proxy_ProgressBar : ProxyReference<ProgressBar> { }

[AddComponentMenu("Tyrant/Achievements/Progress Bar")]
public class ProgressBar : MonoBehaviour
{
    public tk2dTextMesh Label;
    public GaugeBar Gauge;

    public ProgressBar()
    {
    }

    public void SetValue(int val, int maxVal)
    {
        if (Label != null)
        {
            Label.text = string.Format("{0}/{1}", val.ToString(), maxVal.ToString());
        }

        // Capacity is set before the value so the gauge fills in proportion to the new maximum.
        Gauge.Capacity = maxVal;
        Gauge.SetValue(val);
    }

    public void Refresh()
    {
        Gauge.Refresh();
    }

    public void SetText(int val, int maxVal)
    {
        if (Label != null)
        {
            // Adds group separators; e.g. 1234 and 5000 become "1,234/5,000", with the separator
            // set by the current culture.
            Label.text = string.Format("{0}/{1}", val.ToString("#,##0"), maxVal.ToString("#,##0"));
        }
    }

    public void SetText(string label)
    {
        if (Label != null)
        {
            Label.text = label;
        }
    }

    public void SetAnimation(bool isAnimated)
    {
        Gauge.Animate = isAnimated;
    }

    public void Clear()
    {
        if (Label != null)
        {
            Label.text = string.Empty;
        }

        // Empties the gauge; capacity is left as it is.
        Gauge.SetValue(0f);
    }
}
