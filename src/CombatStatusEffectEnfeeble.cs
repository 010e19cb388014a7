/*
 * Marks a combat entity as enfeebled. A positive status value attaches a looping debuff effect,
 * shown under the status name Mark, stores it under the skill ID and plays a sound. Zero or less
 * goes to the base class, which removes that stored effect.
 */
using UnityEngine;

public class CombatStatusEffectEnfeeble : CombatStatusEffect
{
    public CombatStatusEffectEnfeeble(CombatPlayer controller, string statusFlag, string skillID)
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
                EffectName = "mark_target",
                Duration = 0f,
                LoopForever = true,
                PlayImmediate = false,
                IsDebuff = true,
                StatusName = "Mark"
            };
            target.setStatusEffect(_skillID, effect);
            Managers.Audio.PlaySound("berserk");
        }
    }
}
