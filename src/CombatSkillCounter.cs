/*
 * Counter fire back at a target. The base class may finish the target first, which plays the hit
 * sound and applies damage tagged "counter". Then the actor turns its turret and CreateVFX fires a
 * projectile chosen by attack type. CreateVFX, PlayActorAnimation and PlayTargetAnimation all read
 * the attackType field, but only CreateVFX sets it.
 */
using UnityEngine;
using System;

public class CombatSkillCounter : CombatSkill
{
	const int ATTACK_MACHINEGUN = 1;
	const int ATTACK_CANNON = 2;
	const int ATTACK_INCENDIARY = 3;
	
	/// <summary>
	/// Starts at 0 and holds the last type CreateVFX chose; while it is 0, every switch over it
	/// takes the default, machine-gun branch.
	/// </summary>
	int attackType;

	public CombatSkillCounter(CombatPlayer controller, string skillID)
		: base(controller, skillID)
	{
	}
	
	protected override void DoActionOnCard(CombatEntity target, int targetID = 0)
	{
		// Finishing comes before the turret turn, so when the base class finishes the target, the
		// damage lands before the projectile is created.
		base.DoActionOnCard(target, 0);
		
		if(target == null)
			return;
		
		actor.pointTurretAt ( target, Managers.Player.CombatInterval*0.5f, CreateVFX );
	}
	
	/// <summary>
	/// No laser type is checked here: a positive poison value gives incendiary, otherwise the
	/// card's AttackType applies, and without an actor it stays machine gun. The projectile aims at
	/// the target field.
	/// </summary>
	void CreateVFX()
	{
		attackType = ATTACK_MACHINEGUN;
		
		ProjectileEntity pe;
		
		if(actor != null) {
			ServiceCardData acs = actor.cardData;
			Tyrant.Data.Card card = Managers.Card.GetCardByID(acs.CardID);
			
			if(Managers.Card.getCardSkillValue(acs.CardID, 1, "poison") > 0)
			{
				attackType = ATTACK_INCENDIARY;
			}
			else
			{
				attackType = card.AttackType;
			}
		}
		
		switch (attackType)
		{
			case ATTACK_CANNON:
			{
				pe = createProjectile(target, "cannon_projectile");
				pe.setDirect(1200);
				
				if(actor != null)
				{
					actor.handleRecoil(2, 1, 1);
				}
				break;
			}
			case ATTACK_INCENDIARY:
			{
				pe = createProjectile(target, "flame_lime");
				pe.setLine(1f, 0.25f);
				pe.setActor (actor);
				break;
			}
			default:
			{
				pe = createProjectile(target, "basic_gun_line");
				pe.setLine(0.5f, 0.5f);
				pe.setActor (actor);
				
				if(actor != null)
				{
					actor.handleRecoil(1, 0.05f, 4);
				}
				break;
			}
		}
	}
	
	protected override void PlayActorAnimation(CombatEntity actor)
	{
		if(actor == null)
		{
			Debug.LogError("skill attack actor animation, actor not found");
			return;
		}
		
		string effectName = null;
		
		// Reads attackType as last set by CreateVFX, which on a fresh instance has not yet run
		// when DoSkill calls this.
		switch (attackType)
		{
		case ATTACK_INCENDIARY:
		{
			break;
		}
		case ATTACK_CANNON:
		{
			break;
		}
		default:
		{
			effectName = "machinegun_flash";
			break;
		}
		}
		
		// Turns the turret toward the target field with a duration argument of 2 and no callback.
		actor.pointTurretAt (target, 2);
		
		if(!string.IsNullOrEmpty (effectName))
		{
			CombatEffect effect1 = new CombatEffect {
				SkillID = _skillID,
				Amount = 0,
				EffectName = effectName,
				Duration = 0.6f,
				LoopForever = false,
				PlayImmediate = false
			};
			
			actor.doEffect(effect1, true); 
		}
		
		// Shows the cover icon on the actor with empty text.
		actor.displayStatus("", "cover");      
	}
	
	protected override void PlayTargetAnimation(CombatEntity target)
	{
		if(target == null)
		{
			Debug.LogError("skill attack target animation, target not found");
			return;
		}
		
		string effectName = null;
		
		switch (attackType)
		{
		case ATTACK_CANNON:
		{
			Managers.Audio.PlaySound ("art_launch_1");
			break;
		}
		case ATTACK_INCENDIARY:
		{
			break;
		}
		default:
		{
			// Picks one of mgun1 to mgun4, since the integer upper bound is excluded.
			int sampleType = UnityEngine.Random.Range(1, 5);
			Managers.Audio.PlaySound ("mgun" + sampleType);
			break;
		}
		}
		
		if(!string.IsNullOrEmpty (effectName))
		{
			CombatEffect effect1 = new CombatEffect {
				SkillID = _skillID,
				Amount = 0,
				EffectName = effectName,
				Duration = 1f,
				LoopForever = false,
				PlayImmediate = false
			};
			
			target.doEffect(effect1); 
		}
		
		target.takeDamage(action.Value, "counter");
	}
}
