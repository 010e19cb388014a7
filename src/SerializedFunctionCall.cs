using System;
using UnityEngine;

/// <summary>
/// A method call set up in the inspector: the method named FunctionName on Target, or on the
/// caller's object when no Target is set.
/// </summary>
[Serializable]
public class SerializedFunctionCall
{
    public GameObject Target;
    public string FunctionName;

    public void Call(GameObject defaultTarget, bool requireReceiver)
    {
        GameObject target = (Target != null) ? Target : defaultTarget;
        if (requireReceiver)
        {
            target.SendMessage(FunctionName);
        }
        else
        {
            target.SendMessage(FunctionName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
