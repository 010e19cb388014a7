/*
 * Reads one trait from JSON: its name, description, ID, health and attack values and a CardSkill,
 * and builds display strings that put a color markup code before the name.
 */
using Tyrant.Data;
using DorvaDex.Data;

public class ServiceTraitData : ServiceData
{
    private const string TRAIT_LABEL_COLOR = "^C02FF00FF";

    public readonly string Name;
    public readonly string Description;
    public readonly int ID;
    public readonly int Health;
    public readonly int Attack;
    public readonly CardSkill Skill;

    public ServiceTraitData(JSONObject json)
    {
        json.FieldValue("name", out Name, string.Empty);
        json.FieldValue("desc", out Description, string.Empty);
        json.FieldValue("id", out ID, 0);
        json.FieldValue("health", out Health, 0);
        json.FieldValue("attack", out Attack, 0);
        json.FieldValue("skill", out Skill);
    }

    public ServiceTraitData()
    {
    }

    /// <summary>
    /// Factory override returning a new trait parsed from json.
    /// </summary>
    public override ServiceData Create(JSONObject json)
    {
        return new ServiceTraitData(json);
    }

    public string FormattedName
    {
        get
        {
        	// Gives the label code, a space, then the name.
        	return 	string.Format("{0} {1}", TRAIT_LABEL_COLOR, Name);
        }
    }

    public string FormattedText
    {
        get
        {
        	// For Name "Swift" and Description "Acts first" this gives "^C02FF00FF
        	// Swift:^CFFFFFFFF Acts first", the markup after the colon switching the description
        	// to a second code.
        	return 	string.Format("{0} {1}:^CFFFFFFFF {2}", TRAIT_LABEL_COLOR, Name, Description);
        }
    }
}
