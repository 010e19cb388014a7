// Stand-in for 2D Toolkit's button: holds its target object and message name; a click sends the message,
// with the button as argument, to the target object.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
    public GameObject targetObject;
    public string messageName = "";
    public float targetScale = 1f;

    /// <summary>
    /// The click path: sends messageName to targetObject. Without a target or a message nothing happens.
    /// </summary>
    public void FakeButtonDownEvent()
    {
        if (targetObject != null && !string.IsNullOrEmpty(messageName))
        {
            targetObject.SendMessage(messageName, this);
        }
    }
}
