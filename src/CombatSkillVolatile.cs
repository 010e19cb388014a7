/*
 * Volatile plays its effect and sound on the actor when DoSkill finds it. Then, for each resolved
 * target, it finishes the target through the base class and deals the action value as volatile
 * damage directly. That damage does not depend on the base class finishing the target.
 */
using UnityEngine;

public class CombatSkillVolatile : CombatSkill 
{
	public CombatSkillVolatile(CombatPlayer controller, string skillID)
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
		
		target.takeDamage(action.Value, "volatile");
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
			EffectName = "volatile_actor",
			Duration = 1f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		Managers.Audio.PlaySound ("volatile");
		
		actor.doEffect(effect1, true); 
	}
}
