/*
 * Category button on the research upgrade screen. refresh hides the whole box when its category
 * has no fusions and shows a badge with the number of available upgrades, and a tap passes
 * categoryID to the upgrade popup.
 */
using UnityEngine;
using Tyrant.Data;


public class ResearchCategoryBox : SwipeElement {
	public int categoryID;
	public HeliUpgradePopup upgradePopup;
	public tk2dSprite sprite;
	public tk2dTextMesh label;
	public tk2dSlicedSprite frame;

    public tk2dTextMesh countLabel;

    public void refresh()
    {
        gameObject.SetActive(Managers.Upgrade.hasFusions(categoryID));

        int numAvailableUpgrades = Managers.Upgrade.getNumAvailableUpgrades(categoryID);
        if (numAvailableUpgrades > 0)
        {
            countLabel.text = string.Empty + numAvailableUpgrades;
            countLabel.gameObject.SetActive(true);
        }
        else
        {
            countLabel.gameObject.SetActive(false);
        }
    }

    public void onTapped()
    {
        upgradePopup.setCategory(categoryID);
    }

    /// <summary>
    /// Refreshes before swapping the frame, which is amber when selected and cyan otherwise.
    /// </summary>
    public void setSelected(bool selected)
    {
        refresh();
        string sprName = selected ? "button_generic_amber_off" : "button_generic_cyan_off";
        Managers.Sprite.SwapSprite(frame, TSprite.UI, sprName);
    }
}
