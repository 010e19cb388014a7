/*
 * Resets the card's evade count in the turn-init phase when isCurrentTurn is true.
 */
using UnityEngine;

public class CombatSimStatusEffectEvade : CombatSimStatusEffect
{
	public CombatSimStatusEffectEvade()
	{
	
	}

	public override void HandleEffect(CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_TURN_INIT && isCurrentTurn)
		{
			actor.ClearEffect("evade");
		}
	}
}
