/*
 * Turns a skill ID string into the CombatSkill subclass that plays it, and lists a fixed set of
 * IDs. Several IDs share one class, such as "barrier" and "barrierall". The ID itself is passed
 * through, so the instance keeps the exact string it was made from. CombatSkill.DoSkill also calls
 * Create for each blocking entry of an action.
 */
using UnityEngine;

public static class CardSkillFactory
{
	public static CombatSkill Create(CombatPlayer controller, string skillID)
	{

		// Matching is exact and case-sensitive, so "Strike" would not match "strike". A null ID
		// matches no case and falls through to the code below.
		switch(skillID)
		{
		case "0":
		case "counter":
		{
			return new CombatSkillAttack(controller, skillID);
		}
		case "armored":
		{
			return new CombatSkillArmor(controller, skillID);
		}
		case "barrierall" :
		case "barrier" :
		{
			return new CombatSkillBarrier(controller, skillID);
		}
		case "strikeall" :
		case "strike" :
		{
			return new CombatSkillStrike(controller, skillID);
		}
		case "weakenall" :
		case "weaken" :
		{
			return new CombatSkillWeaken(controller, skillID);
		}
		case "enfeebleall":
		case "enfeeble":
		{
			return new CombatSkillEnfeeble(controller, skillID);
		}
		case "poison":
		{
			return new CombatSkillPoison(controller, skillID);
		}
		case "enrage" :
		case "berserk" :
		{
			return new CombatSkillBerserk(controller, skillID);
		}
		case "fortitude" :
		case "fortify" :
		{
			return new CombatSkillFortify(controller, skillID);
		}
		case "modify":
		{
			return new CombatSkillModify(controller, skillID);
		}
		case "recycle":
		{
			return new CombatSkillRecycle(controller, skillID);
		}
		case "rallyall" :
		case "rally" :
		{
			return new CombatSkillRally(controller, skillID);
		}
		case "pierce" :
		{
			return new CombatSkillPierce(controller, skillID);
		}
		case "shrapnel" :
		{
			return new CombatSkillShrapnel(controller, skillID);
		}
		case "laser" :
		{
			return new CombatSkillLaser(controller, skillID);
		}
		case "evade" :
		{
			return new CombatSkillEvade(controller, skillID);
		}
		case "cover":
		case "flank":
		{
			return new CombatSkillCover(controller, skillID);
		}
		case "emp":
		{
			return new CombatSkillEMP(controller, skillID);
		}
		case "volatile":
		{
			return new CombatSkillVolatile(controller, skillID);
		}
		case "atmos":
		{
			return new CombatSkillAtmos(controller, skillID);
		}
		case "overcharge":
		{
			return new CombatSkillOvercharge(controller, skillID);
		}
		}
		// Null and empty IDs get the plain CombatSkill silently, and any other unmatched ID is
		// logged first. The plain skill still finishes targets through its own DoActionOnCard.
		if (!string.IsNullOrEmpty(skillID))
		{
			Debug.LogWarning("unknown skill: " + skillID);
		}
		return new CombatSkill(controller, skillID);
	}
	
	/// <summary>
	/// Builds a new array of eight IDs on each call, so a caller's changes never reach later calls.
	/// Every entry is also an ID that Create accepts.
	/// </summary>
	public static string[] GetSkillIDs()
	{
		return new string[]
		{
			"strike",
			"poison",
			"berserk",
			"rally",
			"pierce",
			"evade",
			"counter",
			"cover"
		};
	}
}
