/*
 * Evade finishes the target through the base class, then gives the actor, not the target, a
 * two-second camouflage material, a sound and an "(Evade)" status, once per resolved target.
 */
using UnityEngine;

public class CombatSkillEvade : CombatSkill 
{
	public CombatSkillEvade(CombatPlayer controller, string skillID)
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
		
		if(actor != null)
		{
			actor.swapMaterial("active_camo", 2f);
		}

		Managers.Audio.PlaySound("camo");
		actor.displayStatus("(Evade)", "camo");
	}
}
