/*
 * Marks a combat entity with the EMP debuff. A positive status value attaches a looping debuff
 * effect under the skill ID, with a vertical offset of 25. Zero or less is left to the base class,
 * which removes that stored effect.
 */
using UnityEngine;

public class CombatStatusEffectEMP : CombatStatusEffect
{
    public CombatStatusEffectEMP(CombatPlayer controller, string statusFlag, string skillID)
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
            Tyrant.Data.Card cardInfo = Managers.Card.GetCardByID(target.cardData.CardID);
            CombatEffect effect = new CombatEffect
            {
                SkillID = _skillID,
                Amount = statusValue,
                EffectName = "emp_loop",
                Duration = 0f,
                LoopForever = true,
                PlayImmediate = false,
                IsDebuff = true,
                StatusName = "EMP",
                Offset = new Vector3(0, 25, 0)
            };
            target.setStatusEffect(_skillID, effect);
        }
    }
}
