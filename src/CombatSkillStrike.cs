/*
 * Strike fires a missile projectile at each target rather than finishing it directly;
 * createProjectile hands the projectile this skill. The launch effect and sound play on the actor
 * when DoSkill finds it. The target effect, hit sound and missile damage of the action value play
 * when finishSkill is called for that target.
 */
using UnityEngine;

public class CombatSkillStrike : CombatSkill
{
	public CombatSkillStrike(CombatPlayer controller, string skillID)
		: base(controller, skillID)
	{
	}
	
	protected override void DoActionOnCard(CombatEntity target, int targetID)
	{
		// This override skips the base, so a null target only logs, and nothing is counted down
		// here for any target.
		if(target == null)
		{
			Debug.LogWarning("skill attack target not found");
			return;
		}
		
		ProjectileEntity pe = createProjectile(target, "missile_projectile");
		pe.setMissile(2f, 400, 6f);
	}
	
	protected override void PlayActorAnimation(CombatEntity actor)
	{
		if(actor == null)
		{
			Debug.LogError("skill attack actor animation, actor not found");
			return;
		}
		
		CombatEffect effect1 = new CombatEffect {
			SkillID = _skillID,
			Amount = 0,
			EffectName = "missile_actor",
			Duration = 1f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		Managers.Audio.PlaySound ("missle_launch_1");
		
		actor.doEffect(effect1, true); 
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
			EffectName = "missile_target",
			Duration = 1f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		target.doEffect(effect1); 
		Managers.Audio.PlaySound ("missile_hit_small");
		target.takeDamage(action.Value, "missile");
	}
}
