/*
 * Clears the card's weaken at combat turn end when isCurrentTurn is true.
 */
using UnityEngine;

public class CombatSimStatusEffectWeaken : CombatSimStatusEffect
{
	public CombatSimStatusEffectWeaken()
	{
	
	}

	public override void HandleEffect(CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_COMBAT_TURN_END && isCurrentTurn)
		{
			actor.ClearEffect("weaken");
		}
	}
}
