/*
 * Poison finishes the target through the base class, then deals the action value as incendiary
 * damage directly, for each resolved target.
 */
using UnityEngine;

public class CombatSkillPoison : CombatSkill 
{
	public CombatSkillPoison(CombatPlayer controller, string skillID)
		: base(controller, skillID)
	{
	}
	
    protected override void DoActionOnCard(CombatEntity target, int targetID)
    {
		base.DoActionOnCard(target, 0);
		
		if(target == null)
		{
			Debug.LogWarning("skill attack target not found");
			return;
		}
		
        target.takeDamage(action.Value, "incendiary");
    }
}
