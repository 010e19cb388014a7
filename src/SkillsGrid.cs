/*
 * Paged grid refilled with the skill type for every ID that CardSkillFactory lists, then marked
 * dirty.
 */
using Tyrant.Data;

public class SkillsGrid : PagedGrid
{
	public void LoadSkills()
	{
		this.EmptyData();
		string[] skillIDs = CardSkillFactory.GetSkillIDs();
		foreach (string name in skillIDs)
		{
			SkillType data = Managers.Card.GetSkillTypeByID(name);
			base.AddData(data);
		}
		this._dirty = true;
	}
}
