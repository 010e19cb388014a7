/*
 * Modify finishes the target through the base class, then plays the modify effect with the rally
 * sound. It changes no stats itself.
 */
using UnityEngine;

public class CombatSkillModify : CombatSkill 
{
	public CombatSkillModify(CombatPlayer controller, string skillID)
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
		
		CombatEffect effect1 = new CombatEffect {
			SkillID = _skillID,
			Amount = 0,
			EffectName = "modify_target",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		Managers.Audio.PlaySound("rally");
		target.doEffect(effect1);
	}
}
