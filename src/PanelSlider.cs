/*
 * Slides a panel between two local positions with a single iTween move named "slideTo". Sliding in
 * turns the object on first. Sliding out can turn it off when the move ends. The callback from
 * SetCallback runs at the end of every completed slide, in both directions. SetActiveImmediate
 * cancels any running slide and jumps straight to the end position.
 */
using UnityEngine;
using System.Collections;

public class PanelSlider : MonoBehaviour 
{
	//==============================
	// PUBLIC VARIABLES
	//==============================

	public Vector3	InactivePosition;
	public Vector3	ActivePosition;
	
	//==============================
	// EDITOR EXPOSED VARIABLES
	//==============================

	[SerializeField]
	float 			TransitionSpeed   = 1.0f;
	
	//==============================
	// PRIVATE VARIABLES
	//==============================

	private bool isActive = false;
	private System.Action callback;
	
	//==============================
	// SETTERS & GETTERS
	//==============================
	public void SetCallback(System.Action action)
	{
		callback = action;
	}

	//==============================
	// API
	//==============================

	public void SetActive(bool activate)
	{
		isActive = activate;
		if(activate)
		{
			// The object is turned on before the slide starts, because components on an inactive
			// GameObject do not update.
			gameObject.SetActive(true);
			SlideTo(ActivePosition);
		}
		else
		{
			// This overload always hides the panel after it slides out.
			SlideTo(InactivePosition, true);
		}
	}
	public void SetActive(bool activate, bool hideAfter)
	{
		isActive = activate;
		if(activate)
		{
			gameObject.SetActive(true);
			// hideAfter applies only to the slide out; sliding in always leaves the object shown.
			SlideTo(ActivePosition);
		}
		else
		{
			SlideTo(InactivePosition, hideAfter);
		}
	}
	public void SetActiveImmediate(bool activate)
	{
		// stop the movement if we are mid transition
		iTween.StopByName(gameObject, "slideTo");
		
		isActive = activate;
		gameObject.SetActive(isActive);
		
		// set position
		transform.localPosition =  isActive ? ActivePosition : InactivePosition;
	}

	public void Activate()
	{
		isActive = true;
		this.gameObject.SetActive(true);
		SlideTo(ActivePosition);
	}
	
	public void Deactivate()
	{
		isActive = false;
		SlideTo(InactivePosition, true);
	}
	
	private void SlideTo(Vector3 position, bool disableAfter = false) 
	{
		// Stopping the running slide first means a new call replaces it, so two moves never
		// compete for the position.
		iTween.StopByName(this.gameObject, "slideTo");
		Hashtable hash = new Hashtable();
		hash.Add("name", "slideTo");
		hash.Add("position", position);
		hash.Add("easetype", iTween.EaseType.easeOutQuad);
		// This is a speed, not a duration, so a longer distance takes longer to slide.
		hash.Add("speed", TransitionSpeed);
		hash.Add("islocal", true);
		if(disableAfter)
		{
			hash.Add("oncomplete", "OnDeactivateSlideComplete");
			hash.Add("oncompletetarget", this.gameObject);
		}
		else
		{
			hash.Add("oncomplete", "OnSlideComplete");
			hash.Add("oncompletetarget", this.gameObject);
		}
		iTween.MoveTo(this.gameObject, hash);
	}

	private void OnSlideComplete()
	{
		if(callback != null)
		{
			callback();
		}
	}

	private void OnDeactivateSlideComplete()
	{
		if(callback != null)
		{
			callback();
		}

		// The callback runs while the object is still active, and the object is turned off after
		// it.
		gameObject.SetActive(false);
	}
}
