/*
 * Resolves a card's basic attack in the action phase against the card GetTargetCard picks. Damage
 * starts from the attack value plus bonuses; barrier and then armor cut it, with pierce wearing
 * both down. Incendiary and berserk trigger only when damage gets through. A target with retaliate
 * answers once with its own base attack, and the isCounter flag keeps counters from chaining.
 */
using UnityEngine;
using Tyrant.Data;

public class CombatSimSkillAttack : CombatSimSkill
{
	public CombatSimSkillAttack()
	{
	
	}

	public override void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
		if(phase == CombatSim.PHASE_ACTION)
		{
			ClearStatusData();
			//Get target from opponent's deck
			CombatSimCard target = actor.GetTargetCard();

			if(target != null)
			{
				UseAttack(actor, target, skill.X, false);
			}
		}
	}

	private void UseAttack(CombatSimCard actor, CombatSimCard target, int attackValue, bool isCounter)
	{
		ClearStatusData();
		//Retrive Bonus and Debuff
		int berserkEffect = actor.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_BERSERK);
		int rallyEffect = actor.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_RALLY);
		int weakenEffect = actor.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_WEAKEN);
		int enfeeble = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_ENFEEBLE);
		int armoredSkill = target.GetSkillValue(CombatSimSkillFactory.SKILL_ARMOR);
		int pierce = actor.GetSkillValue(CombatSimSkillFactory.SKILL_PIERCE);
		int counter = 0;
		
		if(isCounter)
		{
			counter = actor.GetSkillValue(CombatSimSkillFactory.SKILL_RETALIATE);
		}

		//Get Mitigated Damage
		int damage = attackValue+counter+berserkEffect+rallyEffect+enfeeble-weakenEffect;

		// Example: attack 3, berserk 1, weaken 2 gives 2. At 0 or below the attack ends with no
		// record at all.
		if(damage <= 0)
		{
			return;
		}
		

		CheckTargetBarrier(actor, target, ref damage, ref pierce);

		// Pierce left after the barrier lowers the armor for this hit only; the card's stored
		// armor value is unchanged.
		if(pierce > 0 && armoredSkill > 0)
		{
			armoredSkill -= pierce;
			if(armoredSkill < 0)
			{
				armoredSkill = 0;
			}
			AddActionData(CombatSimSkillFactory.SKILL_PIERCE, actor, pierce, target.CardUID, true);
		}

		//Check for armored
		damage = damage - armoredSkill;
		if(damage < 0)
		{
			damage = 0;
		}

		// Incendiary is applied before the damage is dealt, and only when armor did not absorb the
		// whole hit.
		if(damage > 0)
		{
			//Add Status Effect
			int incedenaryValue = actor.GetSkillValue(CombatSimSkillFactory.SKILL_INCENDIARY);
			if(incedenaryValue > 0)
			{
				UseIncendiary(actor, target, incedenaryValue);
			}
		}
		

		//Handle attack and deal damage
		target.TakeDamage(damage);

		if(armoredSkill > 0)
		{
			AddBlockData(CombatSimSkillFactory.SKILL_ARMOR, target, armoredSkill);
		}

		AddActionData(CombatSimSkillFactory.SKILL_ATTACK, actor, damage, target.CardUID, false);

		// Berserk raises the attacker's stored bonus after a landed hit, so it adds to later
		// attacks, not this one.
		if(damage > 0)
		{
			//Add Status Effect
			int berserkValue = actor.GetSkillValue(CombatSimSkillFactory.SKILL_BERSERK);
			if(berserkValue > 0)
			{
				UseBerserk(actor, berserkValue);
			}
		}

		//Counter Attack
		bool hasCounter = target.HasSkill(CombatSimSkillFactory.SKILL_RETALIATE);
		// Counter damage is the card's base attack at its level plus its retaliate value. Passing
		// isCounter keeps the original attacker from countering back.
		if(!isCounter && hasCounter)
		{
			UseCounter(target, actor);
		}
	}

	private void UseIncendiary(CombatSimCard actor, CombatSimCard target, int value)
	{
		// Commanders cannot be poisoned. The poison value and its source UID are written only when
		// the value differs, so reapplying the same strength adds no records.
		if(target.IsCommander())
		{
			return;
		}

		if(target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_INCENDIARY) != value)
		{
			AddStatusData(CombatSimStatusEffectFactory.EFFECT_INCENDIARY, target, value);
			target.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_INCENDIARY, value);
			AddStatusData(CombatSimStatusEffectFactory.EFFECT_INCENDIARY_ACTOR, target, actor.CardUID);
			target.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_INCENDIARY_ACTOR, actor.CardUID);
		}
	}

	private void UseBerserk(CombatSimCard actor, int value)
	{
		int berserkEffect = actor.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_BERSERK);
		AddActionData(CombatSimStatusEffectFactory.EFFECT_BERSERK, actor, value, actor.CardUID, false);
		actor.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_BERSERK, (berserkEffect+value));
	}

	private void UseCounter(CombatSimCard actor, CombatSimCard target)
	{
		// Here actor is the countering card, and both it and its target must still be alive.
		if(!actor.IsDead() && !target.IsDead())
		{
			Card card = Managers.Card.GetCardByID(actor.CardID);
			CardLevelStats stats = card.getLevel(actor.Level);

			UseAttack(actor, target, stats.Attack, true);
		}
	}
}
