/*
 * Holds one filter category: its name, its type, an ordered list of options and a list of selected
 * option ids. Panels read the options as DataObjects for their grids, and they toggle, query,
 * count or clear the selections by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DorvaDex.Data;

public class FilterSetting 
{
    public enum Type {
        Rarity,
        Skill,
        FusionLevel
    };
    
    protected string name;
    public string Name {
        get { return name; }
    }

    protected Type category;
    public Type Category {
        get { return category; }
    }

    protected List<FilterOption> options;
    /// <summary>
    /// Ids are stored as given and never checked against options, so an unknown id can still be
    /// selected.
    /// </summary>
    protected List<string> selections;

    public FilterSetting(string name, Type type) 
    {
        this.name = name;
        this.category = type;
        this.options = new List<FilterOption>();
        this.selections = new List<string>();
    }

    public void addOption(string id, string icon, string name) 
    {
        FilterOption option = new FilterOption();
        option.id = id;
        option.icon = icon;
        option.name = name;
        options.Add(option);
    }

    public List<DataObject> getOptions() 
    {
        return DataObject.convertDataList<FilterOption>(options);
    }

    public bool isOptionSelected(string optionID) {
        return selections.Contains(optionID);
    }

    /// <summary>
    /// Returns the new state, e.g. toggling "5" twice returns true and then false.
    /// </summary>
    public bool toggleSelection(string optionID) 
    {
        if (isOptionSelected(optionID))
        {
            selections.Remove(optionID);
            return false;
        }
        else
        {
            selections.Add(optionID);
            return true;
        }
    }

    public void resetSelection() 
    {
        selections.Clear();
    }

    public int getNumSelections() {
        return selections.Count;
    }
}
