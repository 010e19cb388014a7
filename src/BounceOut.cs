/*
 * Shrinks an active object to half scale with a bouncing ease through iTween, then deactivates it
 * when the tween completes.
 */
using UnityEngine;
using System.Collections;

public class BounceOut : MonoBehaviour {
	public void bounceOut(float time = 0.5f) {
		
		if(!gameObject.activeSelf) return;
		
		Hashtable settings = new Hashtable();
		settings.Add("scale", .5f * Vector3.one);
		settings.Add("time", time);
		settings.Add("easetype", iTween.EaseType.easeInBounce );
		// iTween sends the hide message to this same object once the scale tween ends.
		settings.Add("oncomplete", "hide");
		settings.Add("oncompletetarget", gameObject);
		
		iTween.ScaleTo(gameObject, settings);
	}
	
	// hide
	public void hide() {
		gameObject.SetActive(false);
	}
}
