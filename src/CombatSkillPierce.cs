/*
 * Pierce changes only what finishing a target does: it plays the concussive effect and the strike
 * sound but applies no damage. The base class finishes these targets only for positive values.
 */
using UnityEngine;

public class CombatSkillPierce : CombatSkill 
{
	public CombatSkillPierce(CombatPlayer controller, string skillID)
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
			EffectName = "concussive_target",
			Duration = 1f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		target.doEffect(effect1);
		Managers.Audio.PlaySound ("Strike");
	}
}
