/*
 * Shows a turns-left label for a skill cooldown on a combat entity.
 */
using UnityEngine;

public class CombatStatusEffectCooldown : CombatStatusEffect
{
    public CombatStatusEffectCooldown(CombatPlayer controller, string statusFlag, string skillID)
        : base(controller, statusFlag, skillID)
    {

    }

    public override void DoEffect(CombatEntity target, int statusValue) {
        base.DoEffect(target, statusValue);
        if (target == null)
        {
            return;
        }

        string cooldownText = "" + statusValue;
        // Singular wording is used only for exactly 1, so 3 gives "3 turns left", and 0 still
        // shows "0 turns left" after the base call removes the effect.
        if (statusValue == 1)
        {
            cooldownText += " turn left";
        }
        else
        {
            cooldownText += " turns left";
        }
        target.displayStatus(cooldownText, _skillID);
    }
}
