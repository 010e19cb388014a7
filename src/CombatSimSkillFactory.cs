/*
 * Maps skill ID strings to the handler objects that resolve them, and forwards each HandleSkill
 * call to the matching handler. One handler instance serves every card with that skill, so a
 * handler's status and block buffers are shared by all its users. Skills registered as plain
 * CombatSimSkill do nothing when dispatched. Some of their values are read elsewhere, for example
 * armor, pierce, evade, incendiary, berserk and retaliate inside attacks and strikes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatSimSkillFactory
{
	public const string SKILL_ATTACK = "0";
	public const string SKILL_ARMOR = "armored";
	public const string SKILL_BERSERK = "berserk";
	public const string SKILL_BLITZ = "blitz";
	public const string SKILL_STRIKE = "strike";
	public const string SKILL_STRIKEALL = "strikeall";
	public const string SKILL_COVER = "cover";
	public const string SKILL_PIERCE = "pierce";
	public const string SKILL_INCENDIARY = "poison";
	public const string SKILL_RALLY = "rally";
	public const string SKILL_RALLYALL = "rallyall";
	public const string SKILL_BARRIER = "barrier";
	public const string SKILL_BARRIERALL = "barrierall";
	public const string SKILL_WEAKEN = "weaken";
	public const string SKILL_WEAKENALL = "weakenall";
	public const string SKILL_ENFEEBLE = "enfeeble";
	public const string SKILL_ENFEEBLEALL = "enfeebleall";
	public const string SKILL_EVADE = "evade";
	public const string SKILL_RETALIATE = "counter";

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so every ID registered in the constructor must be
	/// distinct.
	/// </summary>
	Dictionary<string, CombatSimSkill> skillMap;

	public CombatSimSkillFactory()
	{
		skillMap = new Dictionary<string, CombatSimSkill>();
		skillMap.Add(SKILL_ATTACK, new CombatSimSkillAttack());
		skillMap.Add(SKILL_ARMOR, new CombatSimSkill());
		skillMap.Add(SKILL_BLITZ, new CombatSimSkill());
		skillMap.Add(SKILL_STRIKE, new CombatSimSkillStrike(false));
		skillMap.Add(SKILL_STRIKEALL, new CombatSimSkillStrike(true));
		skillMap.Add(SKILL_COVER, new CombatSimSkillCover());
		skillMap.Add(SKILL_PIERCE, new CombatSimSkill());
		skillMap.Add(SKILL_INCENDIARY, new CombatSimSkill());
		skillMap.Add(SKILL_BERSERK, new CombatSimSkill());
		skillMap.Add(SKILL_RETALIATE, new CombatSimSkill());
		skillMap.Add(SKILL_RALLY, new CombatSimSkillRally(false));
		skillMap.Add(SKILL_RALLYALL, new CombatSimSkillRally(true));
		skillMap.Add(SKILL_EVADE, new CombatSimSkill());
		skillMap.Add(SKILL_BARRIER, new CombatSimSkillBarrier(false));
		skillMap.Add(SKILL_BARRIERALL, new CombatSimSkillBarrier(true));
		skillMap.Add(SKILL_WEAKEN, new CombatSimSkillWeaken(false));
		skillMap.Add(SKILL_WEAKENALL, new CombatSimSkillWeaken(true));
		skillMap.Add(SKILL_ENFEEBLE, new CombatSimSkillEnfeeble(false));
		skillMap.Add(SKILL_ENFEEBLEALL, new CombatSimSkillEnfeeble(true));
	}

	public void HandleSkill(Tyrant.Data.CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		// A skill ID with no handler stops the whole simulation through HaltCombatSim rather than
		// being skipped. The log line appears only in dev mode.
		if(skillMap.ContainsKey(skill.SkillID))
		{
			skillMap[skill.SkillID].HandleSkill(skill, actor, phase, isCurrentTurn);
		}
		else
		{
			if(AppInfo.DevMode)
			{
				Debug.Log("Cannot find skill definition for simulator: skill="+skill.SkillID);
			}
			Managers.Combat.HaltCombatSim();
		}
	}
}
