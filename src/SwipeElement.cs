/*
 * Base row that SlideGrid's tap handler finds by raycast; OnTapped does nothing here, and
 * buttonEnabled decides whether it is called.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/UI/SwipeElement")]
public class SwipeElement : GridElement
{
	protected bool _isSide;
	public bool buttonEnabled = true;
	

	public void SetSideElement( bool isSide = false )
	{
		this._isSide = isSide; 
	}


	public virtual void OnTapped()
	{
	}

}
