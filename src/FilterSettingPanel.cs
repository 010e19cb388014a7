/*
 * Panel for one FilterSetting inside a GeneralFilterPopup. loadSetting refills the icon grid from
 * the setting's options. toggleSelection flips the id in the setting, redraws the grid, also
 * toggles the skill type in the popup's InventoryFilter for Skill panels, and then calls the popup
 * callback. InventoryHasSkill lets option boxes dim skills that no inventory unit has.
 */
using System.Collections.Generic;
using UnityEngine;

using Tyrant.Data;

public class FilterSettingPanel : MonoBehaviour
{
    [SerializeField] private tk2dTextMesh settingName;
    [SerializeField] private PagedGrid iconGrid;

    [SerializeField] private FilterSetting.Type filterType;
    public FilterSetting.Type FilterType {
        get { return filterType; }
    }
    
    public FilterSetting setting;

    public void loadSetting(FilterSetting setting) {
        // A null setting is ignored, and the previous setting and grid contents stay.
        if (setting == null) 
        {
            return;
        }

        this.setting = setting;
        // The grid is emptied before the refill, so no old options remain.
        iconGrid.EmptyData();
        iconGrid.RefreshData( setting.getOptions() );
    }

    public void toggleSelection(string optionID) 
    {
        bool selected = setting.toggleSelection(optionID);
        // ForceUpdate makes each box read isOptionSelected again.
        iconGrid.ForceUpdate();

        var popup = GetComponentInParent<GeneralFilterPopup>();

        // Only Skill panels change the InventoryFilter; other types change only the setting's
        // selection list.
        switch (filterType)
        {
            case FilterSetting.Type.Skill:
                SkillType skill = Managers.Card.GetSkillTypeByID(optionID);
                popup.Filter.ToggleSkill(skill);
                break;
        }

        if (popup != null && popup.callback != null)
        {
            popup.callback();
        }
    }

    public bool isOptionSelected(string optionID) 
    {
        return setting.isOptionSelected(optionID);
    }

    public void resetSelection() 
    {
        setting.resetSelection();
        iconGrid.ForceUpdate();
    }

    public bool InventoryHasSkill(string optionID)
    {
        // Builds the set of skill types from every inventory card at its current level and then
        // tests membership; the set is rebuilt on each call, and each option box calls this on
        // every update.
        HashSet<SkillType> targeted = new HashSet<SkillType>();
        // Loop through all units in inventory and gather the skills for each unit
        foreach (ServiceCardData card in Managers.Deck.Inventory)
        {
            foreach (CardSkill skill in Managers.Card.GetCardByID(card.CardID).getLevel(card.Level).Skills)
            {
                targeted.Add(Managers.Card.GetSkillTypeByID(skill.SkillID));
            }
        }
        // Determine if skill is in list of valid skills
        SkillType filteredSkill = Managers.Card.GetSkillTypeByID(optionID);
        return targeted.Contains(filteredSkill);
    }
}
