/*
 * Turns a tk2dButton on the same object on or off. Turning it off also keeps its target object
 * aside, so taps reach nothing until it is turned back on.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour
{
	protected GameObject storedTarget;
	
	public void setButtonEnabled (bool enabled)
	{
		tk2dButton button = GetComponent<tk2dButton> ();
		if (button == null)
		{
			return;
		}
		
		// Only real state changes act, so repeating a disable does not replace the stored target
		// with null.
		if (!enabled && button.enabled)
		{
			Debug.Log ("Disabling button " + name);
			button.enabled = false;
			if (button.targetObject != null)
			{
				storedTarget = button.targetObject;
				button.targetObject = null;
			}
			// The scale is reset to one when the button is disabled.
			button.transform.localScale = Vector3.one;
		}
		else if (enabled && !button.enabled)
		{
			Debug.Log ("Enabling button " + name);
			button.enabled = true;
			if (storedTarget != null)
			{
				button.targetObject = storedTarget;
				storedTarget = null;
			}
		}
	}
}
