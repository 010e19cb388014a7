/*
 * Turns a status flag string into the status effect object that handles it. Flags beginning with
 * cooldown_ become cooldown handlers. Each known named flag maps to its own subclass, with the
 * flag reused as the skill ID. Anything else gets the base handler, which only removes the effect
 * at zero or less.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CombatStatusEffectFactory
{
	private static Dictionary<string, int> _displayPriorityMap;

	
	/** Generates a specially tailored status effect based on the status **/
	public static CombatStatusEffect Create(CombatPlayer controller, string statusFlag)
    {
        if (statusFlag.StartsWith("cooldown_"))
        {
            // Strips the 9-character prefix, so "cooldown_heal" gives skill ID "heal" while the
            // full flag stays as the status flag.
            string skillId = statusFlag.Substring(9);
            return new CombatStatusEffectCooldown(controller, statusFlag, skillId);
        }
        switch (statusFlag)
        {
            case "poison":
                return new CombatStatusEffectPoison(controller, statusFlag, "poison");
            case "barrier":
                return new CombatStatusEffectBarrier(controller, statusFlag, "barrier");
            case "forcefield":
                return new CombatStatusEffectForcefield(controller, statusFlag, "forcefield");
            case "cloaked":
                return new CombatStatusEffectCloaked(controller, statusFlag, "cloaked");
            case "weaken":
                return new CombatStatusEffectWeaken(controller, statusFlag, "weaken");
            case "enfeeble":
                return new CombatStatusEffectEnfeeble(controller, statusFlag, "enfeeble");
            case "emp":
                return new CombatStatusEffectEMP(controller, statusFlag, "emp");
            default:
                Debug.LogWarning("unknown status flag: " + statusFlag);
                return new CombatStatusEffect(controller, statusFlag, statusFlag);
        }
    }

}
