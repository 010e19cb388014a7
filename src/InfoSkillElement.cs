/*
 * Fills a swipe-list row with a skill's icon, name and description, and blanks the row when the
 * data is not a skill.
 */
using UnityEngine;

public class InfoSkillElement : SwipeElement {
	public tk2dSprite Icon;
	public tk2dTextMesh Name;
	public tk2dTextMesh Description;
    private Tyrant.Data.SkillType _skillType;

	public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
	{
		base.UpdateElement(index, data);
		Tyrant.Data.SkillType skill = data as Tyrant.Data.SkillType;
		if (skill != null)
		{
            // The sprite name is built as the skill's Icon value followed by " 1".
            Icon.SetSprite(skill.Icon + " 1");
			Name.text = skill.Name;
			Description.text = skill.Desc;
		}
		else
		{
            // Sprite index 0 together with empty text clears a row that holds non-skill data.
            Icon.SetSprite(0);
			Name.text = "";
			Description.text = "";
		}
	}
	
	private void OnTapped()
	{
		Debug.Log("View " + name);
	}
}
