/*
 * In the action phase, sets weaken X on one random opposing field card, or on all of them; the
 * attack handler subtracts it from that card's damage. Cards already at X or more, or with attack
 * of 0 or below, are skipped. All targets share one action record.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSimSkillWeaken : CombatSimSkill
{
	public CombatSimSkillWeaken(bool all)
	{
		this.all = all;
	}

	public override void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.PHASE_ACTION)
		{
			List<CombatSimCard> targetList = GetTargets(actor, skill, false);

			ServiceCombatActionData actionData = new ServiceCombatActionData();
			int weakenValue = skill.X;

			if(targetList.Count == 0)
			{
				return;
			}

			foreach (CombatSimCard target in targetList)
			{
				target.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_WEAKEN, weakenValue);
				ServiceCombatStatusData status = new ServiceCombatStatusData();
				status.CardUID = target.CardUID;
				status.StatusFlag = CombatSimStatusEffectFactory.EFFECT_WEAKEN;
				status.StatusValue = weakenValue;
				actionData.AddStatus(status);
				actionData.AddTarget(target.CardUID);
			}

			actionData.SkillID = skill.SkillID;
			actionData.Value = weakenValue;
			actionData.CardUID = actor.CardUID;
			actor.owner.GetCombatSim().AddActionData(actionData);
		}
	}

	protected override bool IsValidTarget(CombatSimCard target, CardSkill skill)
	{
		int weakenEffect = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_WEAKEN);
		if(weakenEffect >= skill.X)
		{
			return false;
		}
		if(target.Attack <= 0)
		{
			return false;
		}
		// Cards with a delay above 1 are skipped; a delay of 1 or less still qualifies, unlike
		// rally, which needs 0 or less.
		if(target.delay > 1)
		{
			return false;
		}
		return true;
	}
}
