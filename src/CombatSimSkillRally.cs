/*
 * In the draw action phase, sets rally X on one random allied field card, or on all of them. It
 * uses the same "rally" key that the attack handler reads as a damage bonus. The action record
 * flags each target with the status "attack_boost".
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSimSkillRally : CombatSimSkill
{
	public CombatSimSkillRally(bool all)
	{
		this.all = all;
	}

	public override void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_ON_DRAW)
		{
			List<CombatSimCard> targetList = GetTargets(actor, skill, true);

			ServiceCombatActionData actionData = new ServiceCombatActionData();
			int rallyValue = skill.X;

			foreach (CombatSimCard target in targetList)
			{
				target.SetEffectValue(CombatSimSkillFactory.SKILL_RALLY, rallyValue);
				ServiceCombatStatusData status = new ServiceCombatStatusData();
				status.StatusFlag = "attack_boost";
				status.StatusValue = rallyValue;
				status.CardUID = target.CardUID;
				actionData.AddStatus(status);
				actionData.AddTarget(target.CardUID);
			}

			actionData.SkillID = skill.SkillID;
			actionData.Value = rallyValue;
			actionData.CardUID = actor.CardUID;
			actor.owner.GetCombatSim().AddActionData(actionData);
		}
	}

	/// <summary>
	/// Only cards with attack above 0 and no delay qualify, and cards already rallied to X or more
	/// are skipped.
	/// </summary>
	protected override bool IsValidTarget(CombatSimCard target, CardSkill skill)
	{
		int rallyEffect = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_RALLY);
		if(rallyEffect >= skill.X)
		{
			return false;
		}
		if(target.Attack <= 0)
		{
			return false;
		}
		if(target.delay > 0)
		{
			return false;
		}
		return true;
	}
}
