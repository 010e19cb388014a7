/*
 * Base class for skill handlers and the helpers they share. Subclasses override HandleSkill to act
 * in a chosen phase and pick targets with GetTargets and IsValidTarget. They report results
 * through AddActionData, which attaches any status and block entries buffered since the last
 * ClearStatusData and then resets the buffers. CheckTargetEvade and CheckTargetBarrier apply
 * defensive effects to incoming damage and record what they do. The base HandleSkill does nothing,
 * so plain instances only mark skills whose values other handlers read.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Data;

public class CombatSimSkill
{
	/// <summary>
	/// These are buffers of status and block entries gathered while one action is resolved.
	/// AddActionData hands them over and replaces them with empty lists.
	/// </summary>
	protected List<ServiceCombatStatusData> StatusEffects;
	protected List<ServiceCombatBlockData> Blocks;
	/// <summary>
	/// When true, every valid target is affected; otherwise one is picked at random.
	/// </summary>
	protected bool all;

	public CombatSimSkill()
	{
		all = false;
	}

	public virtual void HandleSkill(CardSkill skill, CombatSimCard actor, int phase, bool isCurrentTurn)
	{
	
	}

	protected List<CombatSimCard> GetTargets(CombatSimCard actor, CardSkill skill, bool allied)
	{
		List<CombatSimCard> targetList;
		if(allied)
		{
			targetList = actor.owner.GetCardsInField();
		}
		else
		{
			targetList = actor.owner.GetOpponent().GetCardsInField();
		}

		// Sorting by UID gives the shuffle a fixed starting order, so the random pick depends only
		// on the seed. Because GetCardsInField returns the list directly, this sorts the field
		// list itself.
		targetList.Sort(delegate(CombatSimCard a, CombatSimCard b) {
			return a.CardUID.CompareTo(b.CardUID);
		});

		targetList = FilterTargets(targetList, skill);

		if(all || targetList.Count == 0)
		{
			return targetList;
		}

		targetList = SynapseRandom.Shuffle(targetList);

		//Only return 1 random available target
		targetList.RemoveRange(1, targetList.Count-1);
		return targetList;
	}

	protected List<CombatSimCard> FilterTargets(List<CombatSimCard> cards, CardSkill skill)
	{
		List<CombatSimCard> filtered = new List<CombatSimCard>();

		foreach(CombatSimCard card in cards)
		{
			if(IsValidTarget(card, skill))
			{
				filtered.Add(card);
			}
		}

		return filtered;
	}

	protected virtual bool IsValidTarget(CombatSimCard target, CardSkill skill)
	{
		return true;
	}

	protected void AddActionData(string skill, CombatSimCard actor, int value, List<int> targets, bool instant)
	{
		ServiceCombatActionData serviceData = new ServiceCombatActionData();
		serviceData.Targets = targets;
		serviceData.SkillID = skill;
		serviceData.Value = value;
		serviceData.CardUID = actor.CardUID;
		serviceData.Instant = instant;
		if(StatusEffects != null)
		{
			serviceData.Status = StatusEffects;
		}
		if(Blocks != null)
		{
			serviceData.Block = Blocks;
		}
		actor.owner.GetCombatSim().AddActionData(serviceData);
		ClearStatusData();
	}

	protected void AddActionData(string skill, CombatSimCard actor, int value, int target, bool instant)
	{
		List<int> targets = new List<int>();
		targets.Add(target);

		AddActionData(skill, actor, value, targets, instant);
	}

	protected void ClearStatusData()
	{
		StatusEffects = new List<ServiceCombatStatusData>();
		Blocks = new List<ServiceCombatBlockData>();
	}

	/// <summary>
	/// StatusEffects must already be a list, as ClearStatusData sets it; unlike AddBlockData, this
	/// method does not create it.
	/// </summary>
	protected void AddStatusData(string skill, CombatSimCard actor, int value)
	{
		ServiceCombatStatusData status = new ServiceCombatStatusData();
		status.CardUID = actor.CardUID;
		status.StatusFlag = skill;
		status.StatusValue = value;
		StatusEffects.Add(status);
	}

	protected void AddBlockData(string skill, CombatSimCard actor, int value)
	{
		ServiceCombatBlockData block = new ServiceCombatBlockData();
		block.CardUID = actor.CardUID;
		block.SkillID = skill;
		block.Value = value;
		if(Blocks == null)
		{
			Blocks = new List<ServiceCombatBlockData>();
		}
		Blocks.Add(block);
	}

	protected bool CheckTargetEvade(CombatSimCard target)
	{	
		// A card with evade N dodges up to N hits, counted in its evade effect, until that effect
		// is cleared. Each dodge is recorded as an instant action of value 1 on the card itself.
		int evadeSkill = target.GetSkillValue(CombatSimSkillFactory.SKILL_EVADE);
		if(evadeSkill > 0)
		{
			int evadeEffect = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_EVADE);
			if(evadeEffect < evadeSkill)
			{
				target.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_EVADE, (evadeEffect+1));
				AddActionData(CombatSimSkillFactory.SKILL_EVADE, target, 1, target.CardUID, true);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reduces damage by the target's barrier and wears the barrier down by the pre-reduction
	/// damage. The caller's damage and pierce are updated through ref.
	/// </summary>
	protected void CheckTargetBarrier(CombatSimCard actor, CombatSimCard target, ref int damage, ref int pierce)
	{
		//Barrier (shield) is need to be handled before armor
		int barrierEffect = target.GetEffectValue(CombatSimStatusEffectFactory.EFFECT_BARRIER);
		if(barrierEffect > 0)
		{
			//NOTE: Use pierce attack has higher priority on barrier
			if(pierce > 0)
			{
				target.owner.GetCombatSim().AddActionData(CombatSimSkillFactory.SKILL_PIERCE, actor, pierce, target.CardUID, false, null, null);

				// Example: barrier 5, pierce 2, damage 4 leaves barrier 3 and pierce -3, then
				// damage 1 and barrier 0. With barrier 2 and pierce 5, the barrier goes to 0, 3
				// pierce is left for armor and damage is untouched.
				int remainingBarrier = barrierEffect;
				barrierEffect -= pierce;
				//Pierce attach's value will be used to break barriers and have its left for the armor
				pierce = pierce - remainingBarrier;

				if(barrierEffect < 0)
				{
					barrierEffect = 0;
				}
				target.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_BARRIER, barrierEffect);
				AddStatusData(CombatSimStatusEffectFactory.EFFECT_BARRIER, target, barrierEffect);

				if(barrierEffect <= 0)
				{
					// A barrier fully broken by pierce blocks nothing, so the damage passes on
					// unchanged.
					return;
				}
			}

			int beforeDamage = damage;

			damage = damage - barrierEffect;
			if(damage < 0)
			{
				damage = 0;
			}

			// The block record shows the whole barrier before this hit, even when it was larger
			// than the damage.
			AddBlockData(CombatSimStatusEffectFactory.EFFECT_BARRIER, target, barrierEffect);

			barrierEffect -= beforeDamage;
			if(barrierEffect < 0)
			{
				barrierEffect = 0;
			}

			target.SetEffectValue(CombatSimStatusEffectFactory.EFFECT_BARRIER, barrierEffect);
			AddStatusData(CombatSimStatusEffectFactory.EFFECT_BARRIER, target, barrierEffect);
		}
	}
}
