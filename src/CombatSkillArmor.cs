using UnityEngine;

/// <summary>
/// Plays as a block response: finishes the pending target, then shows the absorbed amount on the
/// blocker.
/// </summary>
public class CombatSkillArmor : CombatSkill 
{
	public CombatSkillArmor(CombatPlayer controller, string skillID)
	: base(controller, skillID)
	{
	}
	
	public override void DoBlock (CombatEntity blocker, string skillID, int val)
	{
		//Override target block
		//Hope this doesn't break any weird edge cases with other blockers
		base.DoActionOnCard (target, 0);
		
		if (blocker == null)
		{
			Debug.LogWarning("skill target not found");
			return;
		}
		
		blocker.displayStatus ("(-" + val + ")", "armored");
		// Sound only when something was absorbed; the status text shows even for zero.
		if(val > 0)
			Managers.Audio.PlaySound ("armor_hit");
	}
}
