/*
 * Enfeeble draws a laser line from the actor to each target once the turret has turned. It shows
 * the added damage-taken amount on the target right away, before the turn completes. A value of
 * zero plays no sound and shows no text.
 */
using UnityEngine;

public class CombatSkillEnfeeble : CombatSkill 
{
	public CombatSkillEnfeeble(CombatPlayer controller, string skillID)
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
		

		// The lambda captures this call's target, so each target gets its own line.
		actor.pointTurretAt(target, Managers.Player.CombatInterval*0.5f, ()=>
			{
				CreateVFX(target);

			}
		);
		
		if (action.Value > 0)
		{	
			Managers.Audio.PlaySound ("mark");
			target.displayStatus ("+" + action.Value + " Damage Taken", "mark");
		}
	}
	
	void CreateVFX(CombatEntity target)
	{
		ProjectileEntity pe = createProjectile(target, "laser_line");
		pe.setLine(Managers.Player.CombatInterval*0.5f, 0f);
		pe.setActor (actor);
	}
}
