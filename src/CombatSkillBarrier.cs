/*
 * Barrier launches a projectile at each target instead of finishing it through the base class;
 * createProjectile hands the projectile this skill. As a block, it plays the barrier sound and
 * shows the blocked amount on the blocking card, for example "(-4)" for a value of 4.
 */
using UnityEngine;

public class CombatSkillBarrier : CombatSkill 
{
	public CombatSkillBarrier(CombatPlayer controller, string skillID)
		: base(controller, skillID)
	{
	}
	
	protected override void DoActionOnCard(CombatEntity target, int targetID)
	{
		if(target == null)
		{
			Debug.LogWarning("weaken attack target not found");
			return;
		}
		
		Managers.Audio.PlaySound("barrier");
		
		
		ProjectileEntity pe = createProjectile(target, "barrier_projectile");
		pe.setMissile(8f, 800, 6f);
	}
	
	public override void DoBlock (CombatEntity blocker, string skillID, int val)
	{
		//Override target block
		//Hope this doesn't break any weird edge cases with other blockers
		base.DoActionOnCard (target, 0);
		
		if (blocker == null)
		{
			Debug.LogWarning("skill target not found");
			return;
		}
		
		Managers.Audio.PlaySound ("barrier");
		blocker.displayStatus ("(-" + val + ")", "barrier");
	}
}
