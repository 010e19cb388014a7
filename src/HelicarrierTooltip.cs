using UnityEngine;

/// <summary>
/// The progress tooltip over a helicarrier building.
/// </summary>
public class HelicarrierTooltip : MonoBehaviour
{
    public GaugeBar gauge;

    /// <summary>
    /// Shows the share of the running task done, 0 to 1; values past 1 are shown as given.
    /// </summary>
    public void setProgress(float progress)
    {
        if (gauge != null)
        {
            gauge.SetValue(progress * gauge.Capacity);
        }
    }
}
