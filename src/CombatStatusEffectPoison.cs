/*
 * Shows the poison status as a looping fire effect on a combat entity for positive status values,
 * and plays a sound. Zero or less is left to the base class, which removes the effect stored under
 * the skill ID.
 */
using UnityEngine;

public class CombatStatusEffectPoison : CombatStatusEffect
{
    public CombatStatusEffectPoison(CombatPlayer controller, string statusFlag, string skillID)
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
            // The card's infantry flag decides placement: infantry get the effect on the ground,
            // offset by (0, -3, 3), while others get no offset.
            Tyrant.Data.Card cardInfo = Managers.Card.GetCardByID(target.cardData.CardID);
            CombatEffect effect = new CombatEffect
            {
                SkillID = _skillID,
                Amount = statusValue,
                EffectName = "big_incendiary",
                Duration = 0f,
                LoopForever = true,
                PlayImmediate = false,
                IsDebuff = true,
				StatusName = "Enflamed",
				OnGround = cardInfo.IsInfantry,
                Offset = cardInfo.IsInfantry ? new Vector3(0, -3, 3) : Vector3.zero
            };
            target.setStatusEffect(_skillID, effect);
            Managers.Audio.PlaySound("incendiary");
        }
    }
}
