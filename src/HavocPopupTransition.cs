/*
 * Slides a popup 768 units vertically with an ease-out over transitionSpeed seconds. Show and
 * unstack slide in from below and from above; hide and stack slide out downward and upward. Hide
 * deactivates the popup when done.
 */
using UnityEngine;
using System.Collections;

public class HavocPopupTransition : PopupTransition
{
	public float minScale = 0.03f;
	public float transitionSpeed = 0.2f;
	
    public override void show()
    {
        DoAnimationShow(-768);
    }

    public override void unstack()
    {
        DoAnimationShow(768);
    }

    public override void hide()
    {
        // Stops any running tween so the slide-out starts from the current position.
        iTween.Stop(gameObject);
		DoAnimationHide(-768);
    }

    public override void stack()
    {
        iTween.Stop(gameObject);
		DoAnimationHide(768);
    }

	protected virtual void DoAnimationShow(int height)
	{
		// The camera anchor is turned off during the slide so it cannot hold the popup in place;
		// ShowComplete turns it back on.
		var anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if(anchor != null) anchor.enabled = false;

		var pos = transform.position;

		// The popup jumps to the offset start point, then tweens back to the position it had.
		transform.position = new Vector3(pos.x, pos.y + height, pos.z);

		var popIn = new Hashtable ();
		popIn.Add ("position", pos);
		popIn.Add ("easetype", iTween.EaseType.easeOutQuad);
		popIn.Add ("time", transitionSpeed);
		popIn.Add ("oncomplete", "ShowComplete");
		popIn.Add ("oncompletetarget", gameObject);

		iTween.MoveTo (gameObject, popIn);  
	}
	
	protected virtual void ShowComplete()
	{
		var anchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if(anchor != null) anchor.enabled = true;
	}

	protected virtual void DoAnimationHide(int height)
	{
		var pos = transform.position;

		var popOut = new Hashtable ();
		popOut.Add ("position", new Vector3(pos.x, pos.y + height, pos.z));
		popOut.Add ("easetype", iTween.EaseType.easeOutQuad);
		popOut.Add ("time", transitionSpeed);
		popOut.Add ("oncomplete", "HideComplete");
		popOut.Add ("oncompletetarget", gameObject);

		iTween.MoveTo (gameObject, popOut);  
	}

    protected virtual void HideComplete()
    {
        gameObject.SetActive(false);
    }
}
