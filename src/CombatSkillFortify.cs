/*
 * Fortify finishes the target through the base class, then plays an effect and sound. It raises
 * the target's base health by the action value and shows the gain, for example "+5 Health" for 5.
 */
using UnityEngine;

public class CombatSkillFortify : CombatSkill 
{
	public CombatSkillFortify(CombatPlayer controller, string skillID)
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
		
		target.buffBaseHealth(action.Value);
		
		target.displayStatus("+" + action.Value + " Health", "heal");

		// Logged at warning level with the current and maximum health after the buff.
		Debug.LogWarning("Fortify unit for " + action.Value + ": " + target.getHealth() + " " + target.getMaxHealth());
	}
}
