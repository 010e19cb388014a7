/*
 * Recycle finishes the target through the base class and plays its own effect with the rally sound
 * and icon. It then gives a permanent attack buff, the same kind berserk gives and the unit panel
 * lists as Berserked.
 */
using UnityEngine;

public class CombatSkillRecycle : CombatSkill 
{
	public CombatSkillRecycle(CombatPlayer controller, string skillID)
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
			EffectName = "recycle_target",
			Duration = 1.5f,
			LoopForever = false,
			PlayImmediate = false
		};
		
		Managers.Audio.PlaySound("rally");
		target.doEffect(effect1);
		
		target.buffAttack(action.Value, AttackBuffType.Permanent);
		
		target.displayStatus("+" + action.Value + " Attack", "rally");
	}
}
