/*
 * In the draw action phase, gives one random allied field card, or all of them, a barrier of X.
 * The effect is set rather than added, under the same "barrier" key that CheckTargetBarrier reads.
 * All targets share one action record.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSimSkillBarrier : CombatSimSkill
{
	public CombatSimSkillBarrier(bool all)
	{
		this.all = all;
	}

	public override void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_ON_DRAW)
		{
			List<CombatSimCard> targetList = GetTargets(actor, skill, true);

			ServiceCombatActionData actionData = new ServiceCombatActionData();
			int barrierValue = skill.X;

			if(targetList.Count == 0)
			{
				return;
			}

			foreach (CombatSimCard target in targetList)
			{
				target.SetEffectValue(CombatSimSkillFactory.SKILL_BARRIER, barrierValue);
				ServiceCombatStatusData status = new ServiceCombatStatusData();
				status.CardUID = target.CardUID;
				status.StatusFlag = CombatSimSkillFactory.SKILL_BARRIER;
				status.StatusValue = barrierValue;
				actionData.AddStatus(status);
				actionData.AddTarget(target.CardUID);
			}

			actionData.SkillID = skill.SkillID;
			actionData.Value = barrierValue;
			actionData.CardUID = actor.CardUID;
			actor.owner.GetCombatSim().AddActionData(actionData);
		}
	}

	protected override bool IsValidTarget(CombatSimCard target, CardSkill skill)
	{
		int barrierEffect = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_BARRIER);
		// Cards already holding a barrier of X or more are skipped, so a smaller shield never
		// replaces a larger one.
		if(barrierEffect >= skill.X)
		{
			return false;
		}
		return true;
	}
}
