using UnityEngine;

/// <summary>
/// A tappable building of the helicarrier. id is the building's upgrade id; a tap sends it to the
/// target object's message method (the home base controller's onTapHeli).
/// </summary>
public class HelicarrierButton : MonoBehaviour
{
    public int id;
    public HelicarrierTooltip tooltip;
    public GameObject target;
    public string message = "onTapHeli";

    public HelicarrierTooltip getTooltip()
    {
        return tooltip;
    }

    public bool isEnabled()
    {
        return enabled && gameObject.activeInHierarchy;
    }

    public void onTap()
    {
        if (target != null)
        {
            target.SendMessage(message, id);
        }
    }

    /// <summary>
    /// The tooltip shows while the button can be tapped.
    /// </summary>
    public void updateTooltipVisibility()
    {
        if (tooltip != null)
        {
            tooltip.gameObject.SetActive(isEnabled());
        }
    }

    public void Update()
    {
        updateTooltipVisibility();
    }
}
