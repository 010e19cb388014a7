/*
 * In the draw action phase, sets enfeeble X on one random opposing field card, or on all of them,
 * skipping cards already at X or more. The attack and strike handlers add a target's enfeeble to
 * the damage it takes. All targets share one action record.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSimSkillEnfeeble : CombatSimSkill
{
	public CombatSimSkillEnfeeble(bool all)
	{
		this.all = all;
	}

	public override void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.ACTION_ON_DRAW)
		{
			List<CombatSimCard> targetList = GetTargets(actor, skill, false);

			ServiceCombatActionData actionData = new ServiceCombatActionData();
			int enfeebleValue = skill.X;

			if(targetList.Count == 0)
			{
				return;
			}

			foreach (CombatSimCard target in targetList)
			{
				// The value is set rather than added, so repeated casts here never push it above
				// X.
				target.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_ENFEEBLE, enfeebleValue);
				ServiceCombatStatusData status = new ServiceCombatStatusData();
				status.CardUID = target.CardUID;
				status.StatusFlag = CombatSimStatusEffectFactory.EFFECT_ENFEEBLE;
				status.StatusValue = enfeebleValue;
				actionData.AddStatus(status);
				actionData.AddTarget(target.CardUID);
			}

			actionData.SkillID = skill.SkillID;
			actionData.Value = enfeebleValue;
			actionData.CardUID = actor.CardUID;
			actor.owner.GetCombatSim().AddActionData(actionData);
		}
	}

	protected override bool IsValidTarget(CombatSimCard target, CardSkill skill)
	{
		int enfeebleEffect = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_ENFEEBLE);
		if(enfeebleEffect >= skill.X)
		{
			return false;
		}
		return true;
	}
}
