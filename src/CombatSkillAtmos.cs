/*
 * Plays the atmos hit on a target when the base class finishes it: a two-second target effect, a
 * hit sound, and damage equal to the action value tagged as missile damage. The base class
 * finishes "atmos" actions even when the value is zero.
 */
using UnityEngine;

public class CombatSkillAtmos : CombatSkill
{
	public CombatSkillAtmos(CombatPlayer controller, string skillID)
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
		
		CombatEffect effect1 = new CombatEffect {
			SkillID = _skillID,
			Amount = 0,
			EffectName = "atmos_laser_target",
			Duration = 2,
			LoopForever = false,
			PlayImmediate = false
		};
		
		target.doEffect(effect1);
		
		Managers.Audio.PlaySound("missile_hit_small");
		
		target.takeDamage(action.Value, "missile");
	}
}
