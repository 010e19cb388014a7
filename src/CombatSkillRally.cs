/*
 * Rally finishes the target through the base class, then plays the rally effect and sound. It
 * gives the target a temporary TempClearBegin attack buff of the action value, which the unit
 * panel adds into its Rallied total, shown as "+2 Attack" for 2.
 */
using UnityEngine;

public class CombatSkillRally : CombatSkill 
{
	public CombatSkillRally(CombatPlayer controller, string skillID)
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
			EffectName = "rally_actor",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		Managers.Audio.PlaySound("rally");
		target.doEffect(effect1);
		
		target.buffAttack(action.Value, AttackBuffType.TempClearBegin);
		
		target.displayStatus("+" + action.Value + " Attack", "rally");
	}
}
