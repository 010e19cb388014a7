using UnityEngine;

/// <summary>
/// The progress tooltip over a helicarrier building.
/// </summary>
public class HelicarrierTooltip : MonoBehaviour
{
    public GaugeBar gauge;

    /// <summary>
    /// Share of the running task done, 0 to 1; values past 1 are shown as given.
    /// </summary>
    public float Progress { get; private set; }

    public void setProgress(float progress)
    {
        Progress = progress;
        if (gauge != null)
        {
            gauge.SetValue(progress * gauge.Capacity);
        }
    }
}
