/*
 * Base behaviour for playing one combat action. DoSkill resolves the actor and targets through the
 * CombatPlayer and hands each target to DoActionOnCard. It then replays the action's block and
 * status entries through new skill and status-effect objects. Subclasses override the virtual
 * hooks; finishSkill is where PlayTargetAnimation runs for a target, and it counts targets down
 * until the skill is finished. DoSkill fills the action, actor, target and targets fields that the
 * hooks and createProjectile read, so it must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatSkill
{
	protected readonly CombatPlayer _controller;
	protected readonly string _skillID;
	protected ServiceCombatActionData action;
	protected CombatEntity actor;
	protected CombatEntity target;
	protected bool finished;
	/// <summary>
	/// Set to the number of target UIDs, including any that the controller cannot resolve;
	/// finishSkill counts it down.
	/// </summary>
	protected int numTargetsRemaining;
	protected List<CombatEntity> targets = new List<CombatEntity>();

	public CombatSkill(CombatPlayer controller, string skillID)
	{
		_controller = controller;
		_skillID = skillID;
		finished = false;
	}

	protected Tyrant.Data.SkillType Skill
	{
		get
		{
			// Looked up on every access; an unknown ID yields an empty SkillType, so the log line
			// in DoSkill does not dereference null.
			return Managers.Card.GetSkillTypeByID(_skillID) ?? new Tyrant.Data.SkillType();
		}
	}

	public virtual void DoSkill(ServiceCombatActionData action)
	{
		this.action = action;
		Debug.Log("skill " + Skill.SkillTypeID + " with actor: " + action.CardUID + " and value: " + action.Value);

		actor = _controller.GetEntity(action.CardUID);
		if(actor == null)
		{
			Debug.Log("cannot find skill actor");
		}
		else
		{
			// The target field holds only the first target, and only when the actor was found. The
			// actor animation plays before any target is handled.
			if(action.Targets != null && action.Targets.Count > 0)
			{
				target = _controller.GetEntity(action.Targets[0]);
			}
			PlayActorAnimation(actor);
		}

		numTargetsRemaining = 0;
		if(action.Targets != null)
		{
			numTargetsRemaining = action.Targets.Count;
			// Unresolved UIDs are skipped, but they were already counted, so 3 UIDs with 1 missing
			// leave numTargetsRemaining at 1 after the other two finish.
			foreach(int targetUID in action.Targets)
			{
				CombatEntity targetEntity = _controller.GetEntity(targetUID);
				if(targetEntity != null)
				{
					targets.Add(targetEntity);
					DoActionOnCard(targetEntity, targetEntity.cardUID);
				}
			}
		}

		// Each block entry gets a fresh skill from the factory, keyed by the block's own SkillID.
		// Only DoBlock is called on it, so its action and target fields stay unset. Block and
		// Status must both be non-null lists.
		foreach(ServiceCombatBlockData blockData in action.Block)
		{
			CombatEntity blocker = _controller.GetEntity(blockData.CardUID);
			CombatSkill blockSkill = CardSkillFactory.Create(_controller, blockData.SkillID);
			blockSkill.DoBlock(blocker, blockData.SkillID, blockData.Value);
		}

		foreach(ServiceCombatStatusData statusData in action.Status)
		{
			CombatEntity statusTarget = _controller.GetEntity(statusData.CardUID);
			CombatStatusEffect statusEffect = CombatStatusEffectFactory.Create(_controller, statusData.StatusFlag);
			statusEffect.DoEffect(statusTarget, statusData.StatusValue);
		}
	}

	public virtual void finishSkill(CombatEntity target)
	{
		// Once finished is set, later calls return at once and play no target animation.
		if(finished)
			return;

		PlayTargetAnimation(target);
		targets.Remove(target);
		numTargetsRemaining--;

		// Example: two targets start the count at 2; the first call leaves 1, and the second
		// leaves 0 and sets finished.
		if(numTargetsRemaining <= 0)
		{
			finished = true;
		}
	}

	public virtual void DoBlock(CombatEntity blockCard, string skillID, int val)
	{
	}

	protected virtual void DoActionOnCard(CombatEntity target, int targetID = 0)
	{
		if(target != null)
		{
			// Finishes the target at once only for a positive value or for the "strike" and
			// "atmos" action IDs. A zero-value action with any other ID never reaches
			// PlayTargetAnimation from here.
			if(action.Value > 0 || action.SkillID == "strike" || action.SkillID == "atmos")
			{
				finishSkill(target);
			}
		}
	}

	public virtual void HandleStopEffect(CombatEntity target, int statusValue)
	{
		// The status is removed only when the reported value has dropped to zero; any other value
		// leaves it in place.
		if(target != null && statusValue == 0)
		{
			target.removeStatusEffect(_skillID);
		}
	}

	protected virtual void PlayActorAnimation(CombatEntity actor)
	{
	}

	protected virtual void PlayTargetAnimation(CombatEntity target)
	{
	}

	protected ProjectileEntity createProjectile(CombatEntity target, string effectName)
	{
		Vector3 origin;
		// Without an actor, the projectile starts at the world origin.
		if(actor == null)
		{
			Debug.Log("Actor does not exist while trying to create effect " + effectName);
			origin = Vector3.zero;
		}
		else
		{
			origin = actor.getWeaponPoint();
		}

		// The projectile is created as a ScriptableObject, given this skill and the target, and
		// registered with the entity manager before it is returned for further setup.
		ProjectileEntity pe = ScriptableObject.CreateInstance<ProjectileEntity>();
		pe.init(this, target, effectName, origin);
		Managers.Entity.addEntity(pe);
		return pe;
	}
}
