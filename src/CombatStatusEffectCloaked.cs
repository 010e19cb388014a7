/*
 * Toggles a cloaking look on a combat entity. A positive status value asks the entity to swap its
 * material to the camo material with duration 0 and plays a sound. Zero or less undoes the swap
 * after the base class has removed the status entry.
 */
using UnityEngine;

public class CombatStatusEffectCloaked : CombatStatusEffect
{
    public CombatStatusEffectCloaked(CombatPlayer controller, string statusFlag, string skillID)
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
            if (target != null)
            {
                target.swapMaterial("active_camo", 0);
            }
            Managers.Audio.PlaySound("camo");
        }
        else
        {
            Debug.Log("Undo material swap");
            if (target != null)
            {
                target.unswapMaterial();
            }
        }
    }
}
