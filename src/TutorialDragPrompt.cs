/*
 * A looping drag hint that travels from an actor element to a target element. Prompt looks both up
 * by ID. AnimatePrompt plays the tap animation and particles, places the prompt at the actor's
 * screen position on the tutorial layer, then tweens to the target. The tween's completion calls
 * OnPromptComplete, which restarts with the stored pair, so the loop runs until the object is
 * disabled and its iTween is destroyed.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Drag Prompt")]
public class TutorialDragPrompt : MonoBehaviour
{
	public float DragDelay = 0.25f;
	public float DragSpeed = 1.0f;
	public Animation TapAnimation;
	public ParticleSystem TapParticles;
	
	protected TutorialElement _lastActor;
	protected TutorialElement _lastTarget;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	/// <summary>
	/// Returns the first active element with a matching ID, or null.
	/// </summary>
	private TutorialElement ElementByID(string elementID){
		TutorialElement[] list = (TutorialElement[])FindObjectsOfType(typeof(TutorialElement));
		foreach(TutorialElement elm in list){
			if(elm.ElementID == elementID){
				return elm;
			}
		}
		
		return null;
	}
	
	public bool Prompt(string actorID, string targetID){
		TutorialElement actor = ElementByID(actorID);
		TutorialElement target = ElementByID(targetID);
		
		// On a lookup failure only the missing side is cleared; the other keeps its previous
		// value.
		if(actor == null){
			_lastActor = null;
			Debug.LogWarning("unknown tutorial element: " + actorID);
			return false;
		}
		
		if(target == null){
			_lastTarget = null;
			Debug.LogWarning("unknown tutorial element: " + targetID);
			return false;
		}
		
		return AnimatePrompt(actor, target);
	}
	
	public bool AnimatePrompt(TutorialElement actor, TutorialElement target){
		if(actor == null || target == null) return false;
		
		_lastActor = actor;
		_lastTarget = target;
		
		TapAnimation.Play();
		TapParticles.Play();
		
		Vector3 sp = actor.getScreenPosition();
		Vector3 tp = target.getScreenPosition();
		
		transform.position = new Vector3(sp.x, sp.y, Managers.ScreenMgr.TutorialLayer);
		
		Hashtable args = new Hashtable();
		args.Add("x", tp.x);
		args.Add("y", tp.y);
		args.Add("z", Managers.ScreenMgr.TutorialLayer);
		// DragSpeed is the tween duration in seconds, so larger values move more slowly; DragDelay
		// waits before each pass.
		args.Add("time", DragSpeed);
		args.Add("delay", DragDelay);
		args.Add("oncompletetarget", this.gameObject);
		args.Add("oncomplete", "OnPromptComplete");
		
		iTween.MoveTo(gameObject, args);
		return true;
	}
	
	void OnDisable(){
		// Removing the tween stops the completion callback, which ends the loop.
		Destroy(gameObject.GetComponent<iTween>());
	}
	
	void OnPromptComplete (){
		AnimatePrompt(_lastActor, _lastTarget);
	}
	
	public TutorialElement getOrigin(){
		return _lastActor;
	}
	
	public TutorialElement getTarget(){
		return _lastTarget;
	}
}
