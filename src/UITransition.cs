/*
 * Animates a panel in and out from an anchor point with iTween. SetAnchor must be called first,
 * because both methods read the anchor's position. ScaleFull grows the panel from zero scale at
 * the anchor to its current scale and place. ScaleZero shrinks it into the anchor, then restores
 * its scale and local position and deactivates it, so the next ScaleFull starts from the same
 * values.
 */
using System;
using System.Collections;
using UnityEngine;

public class UITransition : MonoBehaviour
{
	private Transform anchor;
	[SerializeField]
	private float duration = 0.3f;
	
	public void SetAnchor(Transform a)
	{
		anchor = a;
	}
	
	public void ScaleFull ()
	{
		// The object is activated before tweening so the tweens can run on it.
		gameObject.SetActive (true);
		
		Hashtable options = new Hashtable();
		options.Add("time", duration);
		options.Add("x", 0);
		options.Add("y", 0);
		options.Add("z", 0);
		// ScaleFrom and MoveFrom animate from the given values back to the current ones.
		iTween.ScaleFrom(gameObject, options);
		options.Clear();
		
		options.Add("time", duration);
		options.Add("x", anchor.position.x);
		options.Add("y", anchor.position.y);
		options.Add("z", anchor.position.z);
		iTween.MoveFrom(gameObject, options);
	}
	
	public void ScaleZero ()
	{
		Vector3 originalScale = transform.localScale;
		Vector3 originalPosition = transform.localPosition;
		
		// This runs when the shrink finishes. It puts back the saved scale and position so the
		// zero scale and the anchor position do not persist while the object is hidden.
		Action settingsStorage = () => {
			transform.localScale = originalScale;
			transform.localPosition = originalPosition;
			gameObject.SetActive (false);
		};
		
		Hashtable options = new Hashtable();
		options.Add("time", duration);
		options.Add("x", 0);
		options.Add("y", 0);
		options.Add("z", 0);
		options.Add("oncomplete", settingsStorage);
		iTween.ScaleTo(gameObject, options);
		options.Clear();
		
		options.Add("time", duration);
		options.Add("x", anchor.position.x);
		options.Add("y", anchor.position.y);
		options.Add("z", anchor.position.z);
		iTween.MoveTo(gameObject, options);
	}
}
