/*
 * Abstract base for battle entries. The constructor reads the shared battle fields from JSON with
 * defaults, and subclasses supply BattleType and SelectionID. Skill ids are kept as strings at
 * construction and are resolved to SkillType objects through the card manager only when Skills is
 * first read.
 */
using Tyrant.Data;
using DorvaDex.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public abstract class ServiceBattleData : ServiceData
{
	public readonly string		Name;
	public readonly string		Description;
	public readonly int			Level;
	public readonly long		EndTime;
	public readonly int			Location;
	public readonly int			CombatMapBundleID;
	public readonly string		CombatMapName;
	public readonly bool		ShowPing;
	public readonly int			Dominance;
	public readonly float		PowerLevel;
	public readonly float		PowerLevelRating;
	public readonly bool		IsNew;
	
	private readonly List<string> skillIDs;
	private List<SkillType> skills;
    public abstract TCombatType BattleType { get; }
    public abstract string SelectionID { get; }

    public ServiceBattleData(JSONObject json)
	{
		json.FieldValue("name", out Name, "???");
		json.FieldValue("desc", out Description, defaultDescription);
		json.FieldValue("location", out Location, 0);
		json.FieldValue("level", out Level, 0);
		json.FieldValue("map_bundle", out CombatMapBundleID, 2);
		json.FieldValue("map", out CombatMapName, string.Empty);
		json.FieldValue("end_time", out EndTime, 0);
		json.FieldValue("show_ping", out ShowPing, false);
		json.FieldValue("hunting_elo", out Dominance, -1);
		json.FieldValue("power_level", out PowerLevel, 0f);
		json.FieldValue("difficulty_level", out PowerLevelRating, 0f);
		json.FieldValue ("is_new", out IsNew, false);

		ParseSkills(json, "prominent_skills", ref skillIDs);

		// Location falls back first to region and then to region_id, so with no location and a
		// region of 4 it becomes 4; it stays 0 only when all three are missing or 0.
		if (Location == 0)
			json.FieldValue("region", out Location, 0);
		
		if (Location == 0)
			json.FieldValue("region_id", out Location, 0);
	}
	
	public ServiceBattleData()
	{
	}

    public ReadOnlyCollection<SkillType> Skills
	{
		get
		{
			// The resolved list is built once and then cached; ids for which GetSkillTypeByID
			// returns null are dropped, and with no prominent_skills the result is empty rather
			// than null.
			if (skills == null)
			{
				skills = new List<SkillType>();
				
				if (skillIDs != null)
				{
					foreach (string sid in skillIDs)
					{
						SkillType skill = Managers.Card.GetSkillTypeByID(sid);
						
						if (skill != null)
							skills.Add(skill);
					}
				}
			}
			
			return skills.AsReadOnly();
		}
	}

	protected virtual string defaultDescription { get { return string.Empty; } }
	
	/// <summary>
	/// When the field is absent, skillIDs stays null, and Skills treats that as no skills.
	/// </summary>
	private void ParseSkills(JSONObject json, string name, ref List<string> _skills)
	{
		JSONObject children;
		
		if (json.TryGetField(name, out children))
		{
			_skills = new List<string>();
			
			foreach (string s in (IEnumerable<string>)children)
			{
				_skills.Add(s);
			}
		}
	}
}
