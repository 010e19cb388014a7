/*
 * Cover finishes the target through the base class, then moves the actor, not the target, to the
 * lane given by the action value; this repeats once per resolved target.
 */
using UnityEngine;

public class CombatSkillCover : CombatSkill 
{
	public CombatSkillCover(CombatPlayer controller, string skillID)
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
		
		
		actor.setLanePosition(action.Value);
	}
}
