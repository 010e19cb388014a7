/*
 * Base status effect: it holds an ID and a value and has no phase behavior.
 */
using UnityEngine;

public class CombatSimStatusEffect
{
	public string EffectID { get; set; }
	public int Value { get; set; }

	public virtual void HandleEffect(CombatSimCard actor, int phase, bool isCurrentTurn)
	{

	}
}
