/*
 * Defines the FilterOption record (id, icon, name) and the grid cell that shows it in a
 * FilterSettingPanel. UpdateElement takes the icon from the UI sprite set when it has one, else
 * from the Card set, highlights the cell when the panel has the option selected, and dims it when
 * no inventory unit has that skill. A tap toggles the selection through the panel.
 */
using UnityEngine;
using DorvaDex.Data;

public class FilterOption : DataObject
{
    public string id;
    public string icon;
    public string name;
}

public class FilterOptionBox : GridElement
{
    public FilterSettingPanel settingPanel;
    public tk2dSprite icon;
    public GameObject highlight;

    public GameObject dimmer;

    private FilterOption filterOption;

    public override void UpdateElement(int index, DataObject data) 
    {
		// Base UpdateElement is not called; only the index is stored.
		_index = index;
        // A direct cast, so any data that is not a FilterOption throws InvalidCastException.
        filterOption = (FilterOption)data;
        if (Managers.Sprite.Lookup(TSprite.UI, filterOption.icon) != null)
        {
            Managers.Sprite.SwapSprite(icon, TSprite.UI, filterOption.icon);
        }
        else
        {
            Managers.Sprite.SwapSprite(icon, TSprite.Card, filterOption.icon);
        }
        highlight.SetActive(settingPanel.isOptionSelected(filterOption.id));
        // The dimmer is shown when no inventory unit has this skill.
        if (dimmer != null)
            dimmer.SetActive(!settingPanel.InventoryHasSkill(filterOption.id));
    }

    public void onTapped() 
    {
        settingPanel.toggleSelection(filterOption.id);
    }

    /// <summary>
    /// Flips only the visible highlight, not the panel's selection.
    /// </summary>
    public void ToggleHighlight()
    {
        highlight.SetActive(!highlight.activeSelf);
    }
}
