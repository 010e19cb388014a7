/*
 * Grid cell showing a skill type's icon, name and description. When the data is not a SkillType,
 * it resets the sprite and clears both labels.
 */
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

public class SkillElement : GridElement
{
	public tk2dSprite Icon;
	public tk2dTextMesh Name;
	public tk2dTextMesh Description;

	public override void UpdateElement(int index, DataObject data)
	{
		base.UpdateElement(index, data);
		SkillType skillType = data as SkillType;
		if (skillType != null)
		{
			// The sprite name is the skill's icon name followed by " 1".
			this.Icon.SetSprite(skillType.Icon + " 1");
			this.Name.text = skillType.Name;
			this.Description.text = skillType.Desc;
		}
		else
		{
			this.Icon.SetSprite(0);
			this.Name.text = string.Empty;
			this.Description.text = string.Empty;
		}
	}
}
