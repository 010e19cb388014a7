/*
 * Berserk finishes the target through the base class first. It then plays a short effect and sound
 * and gives the target a permanent attack buff of the action value, shown as text such as "+3
 * Attack" for a value of 3.
 */
using UnityEngine;

public class CombatSkillBerserk : CombatSkill 
{
	public CombatSkillBerserk(CombatPlayer controller, string skillID)
		: base(controller, skillID)
	{
	}
	
	protected override void DoActionOnCard(CombatEntity target, int targetID)
	{
		base.DoActionOnCard(target, 0);
		
		// The base call ignores a null target, so this check guards only the rest of the method.
		if(target == null)
		{
			Debug.LogWarning("skill attack target not found");
			return;
		}

		CombatEffect effect1 = new CombatEffect {
			SkillID = _skillID,
			Amount = 0,
			EffectName = "berserk_actor",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		Managers.Audio.PlaySound("berserk");
		target.doEffect(effect1);

		target.buffAttack(action.Value, AttackBuffType.Permanent);
		target.displayStatus("+" + action.Value + " Attack", "berserk");
	}
}
