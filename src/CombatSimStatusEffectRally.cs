/*
 * Clears the card's rally at combat turn end when isCurrentTurn is true.
 */
using UnityEngine;

public class CombatSimStatusEffectRally : CombatSimStatusEffect
{
	public CombatSimStatusEffectRally()
	{
	
	}

	public override void HandleEffect(CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_COMBAT_TURN_END && isCurrentTurn)
		{
			actor.ClearEffect("rally");
		}
	}
}
