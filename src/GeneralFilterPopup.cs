/*
 * Filter popup that owns several FilterSettingPanels and the InventoryFilter they change. Filter
 * is found lazily among the serialized object's components that implement IInventoryFilter. Start
 * loads each panel with a setting of skill options; the handlers for rarity, fusion level, units
 * and items change the filter and call callback so the owner can filter again. Awake hides the
 * popup; TogglePanel shows or hides it and onCloseTapped hides it.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

using Tyrant.Data;

public class GeneralFilterPopup : MonoBehaviour
{
    [SerializeField] Component filter;
    private InventoryFilter _filter;
    public InventoryFilter Filter {
        get {
            // Cached once found; if no component matches, the search runs on every access and null
            // is returned.
            if (_filter == null)
            {
                // The loop does not stop at a match, so the last matching component wins.
                foreach (Component component in filter.GetComponents<Component>())
                {
                    var filterInterface = component as IInventoryFilter;
                    if (filterInterface != null)
                    {
                        _filter = filterInterface.Filter;
                    }
                }
            }
            return _filter;
        }
    }

    public delegate void FilterCallback();
    public FilterCallback callback;

    public FilterSettingPanel[] settingPanels;

    void Awake() 
    {
        // Hidden at once; Unity then runs Start only when the object is first activated.
        gameObject.SetActive(false);
    }

    void Start() 
    {
        foreach (FilterSettingPanel panel in settingPanels) 
        {
            // Every panel gets a setting named "Skill" with skill options, whatever its
            // FilterType, though that type is passed to the setting.
            panel.loadSetting( createSkillFilter( new FilterSetting("Skill", panel.FilterType ) ) );
        }
    }
    
    private FilterSetting createSkillFilter(FilterSetting filter) 
    {
        List<SkillType> skills = Managers.Card.GetAllSkills();
        foreach (SkillType skill in skills) 
        {
            // Skips the skill with id "0" and any hidden skill.
            if (skill.SkillTypeID != "0" && !skill.IsHidden)
            {
                filter.addOption(skill.SkillTypeID, skill.Icon, skill.Name);
            }
        }
        return filter;
    }

    public void onReset() 
    {
        // Clears each panel's selection list and redraws its grid; the callback is not called
        // here.
        foreach (FilterSettingPanel panel in settingPanels)
        {
            panel.resetSelection();
        }
    }

    public List<DataObject> GetFilterSettings() 
    {
        // Gathers selected options in panel order and then option order; panels with no setting
        // are skipped.
        List<DataObject> filterOptions = new List<DataObject>();
        foreach (FilterSettingPanel panel in settingPanels)
        {
            if (panel.setting != null)
            {
                foreach (FilterOption opt in panel.setting.getOptions() )
                {
                    if (panel.isOptionSelected(opt.id))
                    {
                        filterOptions.Add(opt);
                    }
                }
            }
        }

        return filterOptions;
    }

    private void TogglePanel() 
    {
        gameObject.SetActive(!gameObject.activeSelf);
    }

    private void onCloseTapped() 
    {
        gameObject.SetActive(false);
    }
    
    private void SetRarity(int rarity)
    {
        // The setter toggles, so choosing the same rarity twice clears it.
        Filter.Rarity = rarity;

        if (callback != null)
        {
            callback();
        }
    }
    
    private void SetFusionFilter(int level, tk2dButton button)
    {
        Filter.FusionLevel = level;
        
        // The button must carry a FilterOptionBox; its highlight shows only while a fusion level
        // is still filtered, e.g. pressing level 1 twice hides it.
        var highlight = button.GetComponent<FilterOptionBox>().highlight;
        highlight.SetActive(Filter.IsFusionLevelFiltered);

        // Moves the highlight onto the pressed button but keeps its own z.
        highlight.transform.position = new Vector3(
            button.transform.position.x,
            button.transform.position.y,
            highlight.transform.position.z
          );

        if (callback != null)
        {
            callback();
        }
    }

    private void SetFusionFilter0(tk2dButton button)
    {
        // These wrappers fix the level so a button handler with one argument can pick it.
        SetFusionFilter(0, button);
    }

    private void SetFusionFilter1(tk2dButton button)
    {
        SetFusionFilter(1, button);
    }

    private void SetFusionFilter2(tk2dButton button)
    {
        SetFusionFilter(2, button);
    }
    
    private void ToggleUnitsCategory(tk2dButton button)
    {
        Filter.IncludeUnits = !Filter.IncludeUnits;

        var highlight = button.GetComponent<FilterOptionBox>().highlight;
        // The highlight shows whether units are now included.
        highlight.SetActive(Filter.IncludeUnits);
        
        if (callback != null)
        {
            callback();
        }
    }

    private void ToggleItemsCategory(tk2dButton button)
    {
        Filter.IncludeItems = !Filter.IncludeItems;

        var highlight = button.GetComponent<FilterOptionBox>().highlight;
        // The highlight shows whether items are now included.
        highlight.SetActive(Filter.IncludeItems);

        if (callback != null)
        {
            callback();
        }
    }
}
