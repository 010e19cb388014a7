/*
 * EMP fires a projectile at each target instead of finishing it directly. Its target animation is
 * empty, so finishing a target here plays nothing and deals no damage.
 */
using UnityEngine;

public class CombatSkillEMP : CombatSkill 
{
	public CombatSkillEMP(CombatPlayer controller, string skillID)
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
		
		Managers.Audio.PlaySound("laser");
		
		ProjectileEntity pe = createProjectile(target, "emp_projectile");
		pe.setMissile(2f, 600, 15f);
	}
	
	protected override void PlayTargetAnimation (CombatEntity target)
	{
	}
}
