/*
 * At combat turn end on its card's turn, records poison damage credited to the poisoner UID stored
 * on the card, then deals Value damage. Nothing here removes the effect, so it repeats at each
 * such turn.
 */
using UnityEngine;

public class CombatSimStatusEffectIncendiary : CombatSimStatusEffect
{
	public CombatSimStatusEffectIncendiary()
	{
	
	}

	public override void HandleEffect(CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_COMBAT_TURN_END && isCurrentTurn)
		{
			int poisoner = actor.GetEffectValue("poisoner");

			ServiceCombatActionData actionData = new ServiceCombatActionData();
			actionData.Targets.Add(actor.CardUID);
			actionData.SkillID = "poison";
			actionData.Value = Value;
			actionData.CardUID = poisoner;
			actor.owner.GetCombatSim().AddActionData(actionData);
			actor.TakeDamage(Value);
		}
	}
}
