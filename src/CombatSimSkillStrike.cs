/*
 * In the action phase, deals X plus the target's enfeeble to one random opposing field card, or to
 * all of them. An evading target takes 0; otherwise the actor's pierce and the target's barrier
 * are applied first. Each target gets its own action record.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSimSkillStrike : CombatSimSkill
{
	public CombatSimSkillStrike(bool all)
	{
		this.all = all;
	}

	public override void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.PHASE_ACTION)
		{
			List<CombatSimCard> targetList = GetTargets(actor, skill, false);
			ClearStatusData();

			foreach (CombatSimCard target in targetList)
			{
				//Enfeeble Effect
				int enfeeble = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_ENFEEBLE);
				int damage = skill.X + enfeeble;

				bool isEvaded = CheckTargetEvade(target);
				if(isEvaded)
				{
					damage = 0;
				}
				else
				{
					int pierce = actor.GetSkillValue(CombatSimSkillFactory.SKILL_PIERCE);
					CheckTargetBarrier(actor, target, ref damage, ref pierce);
					target.TakeDamage(damage);
				}

				AddActionData(skill.SkillID, actor, damage, target.CardUID, false);
			}
		}
	}
}
