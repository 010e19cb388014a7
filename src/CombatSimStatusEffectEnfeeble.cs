/*
 * Clears the card's enfeeble in the turn-init phase when isCurrentTurn is true.
 */
using UnityEngine;

public class CombatSimStatusEffectEnfeeble : CombatSimStatusEffect
{
	public CombatSimStatusEffectEnfeeble()
	{
	
	}

	public override void HandleEffect(CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_TURN_INIT && isCurrentTurn)
		{
			actor.ClearEffect("enfeeble");
		}
	}
}
