/*
 * Laser changes only what finishing a target does: it deals the action value as laser damage. The
 * base class finishes these targets only for positive values.
 */
using UnityEngine;

public class CombatSkillLaser : CombatSkill 
{
	public CombatSkillLaser(CombatPlayer controller, string skillID)
	: base(controller, skillID)
	{
	}
	
	protected override void PlayTargetAnimation(CombatEntity target)
	{
		if(target == null)
		{
			Debug.LogError("skill attack target animation, target not found");
			return;
		}
		
		target.takeDamage(action.Value, "laser");
	}
}
