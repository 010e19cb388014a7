/*
 * Plays a basic attack: the actor turns its turret toward the target, then CreateVFX picks a
 * projectile, sound and recoil by attack type. CreateVFX then finishes the target through the base
 * class so damage lands, runs the actor's attack animation and shows a muzzle flash. The attack
 * type is worked out from the actor's card data on every read. With SkipAnimations set, the turret
 * turn is skipped and everything happens at once.
 */
using UnityEngine;
using System;

public class CombatSkillAttack : CombatSkill
{
	const int ATTACK_MACHINEGUN = 1;
	const int ATTACK_CANNON = 2;
	const int ATTACK_INCENDIARY = 3;
	const int ATTACK_LASER = 4;

	public CombatSkillAttack(CombatPlayer controller, string skillID)
	: base(controller, skillID)
	{
	}

	/// <summary>
	/// Checked in order: a laser skill gives laser, else a positive poison value gives incendiary,
	/// else the card's own AttackType. With no actor it stays machine gun, and any card value other
	/// than the three special types takes the default branches.
	/// </summary>
	int AttackType {
		get {
			int ret = ATTACK_MACHINEGUN;
			if(actor != null) {
				ServiceCardData acs = actor.cardData;
				Tyrant.Data.Card card = Managers.Card.GetCardByID(acs.CardID);
				
				Tyrant.Data.CardSkill laserSkill = Managers.Card.getCardSkill(acs.CardID, "laser", 1);
				
				if(laserSkill != null)
				{
					ret = ATTACK_LASER;
				}
				else if(Managers.Card.getCardSkillValue(acs.CardID, 1, "poison") > 0)
				{
					ret = ATTACK_INCENDIARY;
				}
				else
				{
					ret = card.AttackType;
				}
			}
			return ret;
		}
	}
	
	protected override void DoActionOnCard(CombatEntity target, int targetID = 0)
	{
		if(target == null)
			return;
		// DoSkill sets the target field only when it finds the actor.
		if(this.target == null)
			this.target = target;

		if(_controller.SkipAnimations)
		{
			CreateVFX();
		}
		else
		{
			// The turn takes half the combat interval, for example 1 second when the interval is
			// 2. CreateVFX is passed as its callback, so damage follows the turn.
			actor.pointTurretAt ( target, Managers.Player.CombatInterval*0.5f,  CreateVFX );//Handles projectile, VFX, delays, and all that junk
		}
	}
	
	//This just cleans up nesting
	void CreateVFX()
	{
		// Works on the target field, not on a parameter; DoActionOnCard fills that field when
		// DoSkill left it empty.
		ProjectileEntity pe;
		
		//Targeted sfx first because it looks better
		
		switch (AttackType)
		{
		case ATTACK_LASER:
		{
			Managers.Audio.PlaySound ("laser");
			pe = createProjectile(target, "laser_attack");
			pe.setLine(0.75f, 0f);
			pe.setActor (actor);
			break;
		}
		case ATTACK_CANNON:
		{
			Managers.Audio.PlaySound("cannon_2");
			pe = createProjectile(target, "cannon_projectile");
			pe.setDirect(1200);
				
			if(actor != null)
			{
				actor.handleRecoil(8, 2, 1);
			}
				
			break;
		}
		case ATTACK_INCENDIARY:
		{
			Managers.Audio.PlaySound ("incendiary");
			pe = createProjectile(target, "flamethrower_mid");
			pe.setActor (actor);
			pe.setEmitter (actor.getWeaponPointTransform (), 1.5f);
			break;
		}
		default:
		{
			// Random.Range with int bounds excludes the upper bound, so this picks one of four
			// sounds, mgun1 to mgun4.
			int sampleType = UnityEngine.Random.Range(1, 5);
			Managers.Audio.PlaySound ("mgun" + sampleType);
			pe = createProjectile(target, "basic_gun_line");
			pe.setLine(0.5f, 0.5f);
			pe.setActor (actor);
			
			if(actor != null)
			{
				actor.handleRecoil(3, 0.05f, 4);
			}	
			break;
		}
		}
		
		// Finishing the target here, after the projectile exists, is what triggers
		// PlayTargetAnimation and so the damage.
		base.DoActionOnCard(target, 0);
		if(actor != null)
		{
			actor.doAttackAnimation (3f);
		}
		doAttackEffect ();
	}
	
	protected override void PlayActorAnimation(CombatEntity actor)
	{

	}

	private void doAttackEffect()
	{
		if(actor == null)
		{
			Debug.LogError("skill attack actor animation, actor not found");
			return;
		}
		
		string effectName = null;
		
		// Laser and machine gun both fall to the default branch and get the muzzle flash;
		// incendiary and cannon show none.
		switch (AttackType)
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
	}

	protected override void PlayTargetAnimation(CombatEntity target)
	{
		if(target == null)
		{
			Debug.LogError("skill attack target animation, target not found");
			return;
		}
		
		string effectName = null;
		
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
		
		// Damage equals the action value and is passed no damage type.
		target.takeDamage(action.Value, null);
	}
}
