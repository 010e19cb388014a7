using UnityEngine;

/// <summary>
/// Base status effect: drives visuals for one status flag on one entity, keyed by the skill ID.
/// </summary>
public class CombatStatusEffect
{
    protected readonly CombatPlayer _controller = null;
    protected readonly string _statusFlag = null; //id of the status being executed. (poison, berserk, etc)
    protected readonly string _skillID = null; //skill-based id, often the same as the status flag.

    public CombatStatusEffect(CombatPlayer controller, string statusFlag, string skillID)
    {
        _controller = controller;
        _statusFlag = statusFlag;
        _skillID = skillID;
    }

    /** called after the status icon is created **/
    public virtual void DoEffect(CombatEntity target, int statusValue)
    {
        if (target == null)
        {
            Debug.LogWarning("unknown target card for do status effect: " + _statusFlag + ", " + statusValue);
            return;
        }
        // A value of zero or less means the status ended, so its visual is removed here before
        // subclasses run.
        if (statusValue <= 0)
        {
            target.removeStatusEffect(_skillID);
        }
    }

	/** called before the status icon gets destroyed **/
	public virtual void StopEffect(CombatEntity target, int statusValue)
	{
		if (target == null)
		{
			Debug.LogWarning("unknown target card for do status effect: " + _statusFlag + ", " + statusValue);
			return;
		}
		
		// Unlike DoEffect, only an exact zero removes the effect; negative values leave it.
		if (statusValue == 0)
		{
			target.removeStatusEffect(_skillID);
        }
    }
}
