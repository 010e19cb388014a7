/*
 * Weaken fires a projectile at each target instead of finishing it directly. When a target is
 * finished, a positive value lowers its attack by that amount as a TempClearEnd buff, shown as "-2
 * Attack" for 2; zero does nothing.
 */
using UnityEngine;

public class CombatSkillWeaken : CombatSkill 
{
	public CombatSkillWeaken(CombatPlayer controller, string skillID)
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
		
		
		ProjectileEntity pe = createProjectile(target, "suppression_projectile");
		pe.setMissile(2f, 600, 15f);
	}
	
	protected override void PlayTargetAnimation (CombatEntity target)
	{
		if (action.Value > 0)
		{	
			Managers.Audio.PlaySound ("suppress");
			target.buffAttack(-action.Value, AttackBuffType.TempClearEnd);
			target.displayStatus ("-" + action.Value + " Attack", "suppression");
		}
	}
}
