/*
 * Builds the status effect object for an effect ID and stamps that ID on it. Barrier, enfeeble and
 * evade clear at turn init, rally and weaken clear at combat turn end, and poison deals damage at
 * each turn end. Berserk and the poisoner UID get the plain class, which has no phase behavior of
 * its own. An unknown ID is logged as an error and still returns a plain effect.
 */
using UnityEngine;

public class CombatSimStatusEffectFactory
{
	public const string EFFECT_INCENDIARY = "poison";
	public const string EFFECT_INCENDIARY_ACTOR = "poisoner";
	public const string EFFECT_BERSERK = "berserk";
	public const string EFFECT_RALLY = "rally";
	public const string EFFECT_EVADE = "evade";
	public const string EFFECT_BARRIER = "barrier";
	public const string EFFECT_WEAKEN = "weaken";
	public const string EFFECT_ENFEEBLE = "enfeeble";

	public CombatSimStatusEffectFactory()
	{
	
	}

	public static CombatSimStatusEffect CreateEffect(string effect_id)
	{
		CombatSimStatusEffect effect;
		switch(effect_id)
		{
		case EFFECT_INCENDIARY:
			effect = new CombatSimStatusEffectIncendiary();
			break;
		case EFFECT_INCENDIARY_ACTOR:
			effect = new CombatSimStatusEffect();
			break;
		case EFFECT_BERSERK:
			effect = new CombatSimStatusEffect();
			break;
		case EFFECT_RALLY:
			effect = new CombatSimStatusEffectRally();
			break;
		case EFFECT_EVADE:
			effect = new CombatSimStatusEffectEvade();
			break;
		case EFFECT_BARRIER:
			effect = new CombatSimStatusEffectBarrier();
			break;
		case EFFECT_WEAKEN:
			effect = new CombatSimStatusEffectWeaken();
			break;
		case EFFECT_ENFEEBLE:
			effect = new CombatSimStatusEffectEnfeeble();
			break;
		default:
			Debug.LogError("CombatSim error: Cannot find effect id="+effect_id);
			effect = new CombatSimStatusEffect();
			break;
		}
		effect.EffectID = effect_id;
		return effect;
	}
}
