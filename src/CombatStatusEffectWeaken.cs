/*
 * Marks a combat entity with the weaken debuff. A positive status value attaches a looping debuff
 * effect stored under the skill ID, with no sound played. Zero or less is left to the base class,
 * which removes that stored effect.
 */
using UnityEngine;

public class CombatStatusEffectWeaken : CombatStatusEffect
{
    public CombatStatusEffectWeaken(CombatPlayer controller, string statusFlag, string skillID)
        : base(controller, statusFlag, skillID)
    {

    }

    public override void DoEffect(CombatEntity target, int statusValue)
    {
        base.DoEffect(target, statusValue);
        if (target == null)
        {
            return;
        }
        if (statusValue > 0)
        {
            CombatEffect effect = new CombatEffect
            {
                SkillID = _skillID,
                Amount = statusValue,
                EffectName = "suppression_projectile",
                Duration = 0f,
                LoopForever = true,
                PlayImmediate = false,
                IsDebuff = true,
                StatusName = "Weaken"
            };
            target.setStatusEffect(_skillID, effect);
        }
    }
}
