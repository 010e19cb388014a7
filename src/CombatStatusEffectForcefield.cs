/*
 * Shows the forcefield status on a combat entity. A positive status value attaches a looping,
 * non-debuff effect stored under the skill ID and plays a sound. Zero or less is left to the base
 * class, which removes the stored effect.
 */
using UnityEngine;

public class CombatStatusEffectForcefield : CombatStatusEffect
{
    public CombatStatusEffectForcefield(CombatPlayer controller, string statusFlag, string skillID)
        : base(controller, statusFlag, skillID)
    {

    }

    public override void DoEffect(CombatEntity target, int statusValue) {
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
				EffectName = "super_barrier_actor",
                Duration = 0f,
                LoopForever = true,
                PlayImmediate = false,
                IsDebuff = false,
                StatusName = "Forcefield"
            };
            target.setStatusEffect(_skillID, effect);
            Managers.Audio.PlaySound("berserk");
        }
    }
}
