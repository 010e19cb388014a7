/*
 * Overcharge finishes the target through the base class, then reuses the fortify effect and sound.
 * It adds overcharge from the action value read as a percentage.
 */
using UnityEngine;

public class CombatSkillOvercharge : CombatSkill 
{
	public CombatSkillOvercharge(CombatPlayer controller, string skillID)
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
			EffectName = "fortify_actor",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		Managers.Audio.PlaySound("fortify");
		target.doEffect(effect1);
		
		// Dividing by 100f keeps the fraction: a value of 25 adds 0.25, where integer division
		// would add 0.
		target.addOvercharge(action.Value / 100f);
		
		Debug.Log("Overcharge unit for " + action.Value + ": " + target.getHealth() + " " + target.getMaxHealth());
	}
}
