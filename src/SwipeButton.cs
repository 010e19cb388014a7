/*
 * A tk2dButton that can be switched off by disabling it and moving targetObject into storedTarget,
 * which is restored when the button is switched back on.
 */
using UnityEngine;

public class SwipeButton : tk2dButton
{
	protected GameObject storedTarget;


	public SwipeButton()
	{
	}

	public void setButtonEnabled( bool enabled )
	{
		// Acting only on an actual state change keeps a repeated disable from overwriting
		// storedTarget with null.
		if( !enabled && this.enabled )
		{
			this.enabled = false;
			if( targetObject != null )
			{
				storedTarget = targetObject;
				targetObject = null;
			}
		}
		else if( enabled && !this.enabled )
		{
			this.enabled = true;
			if( storedTarget != null )
			{
				targetObject = storedTarget;
				storedTarget = null;
			}
		}
		if( targetScale != 1.0f )
		{
			this.gameObject.transform.localScale = Vector3.one; //We do this because the button tends to resize for some reason?
		}

	}


}
