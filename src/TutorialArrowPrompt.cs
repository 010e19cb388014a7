/*
 * An arrow that attaches itself to a TutorialElement found by ID. Prompt searches all active
 * TutorialElements and clears Origin and returns false when none matches. Otherwise it parents
 * itself at the element's center, turns for PointingDown and mirrors horizontally when MirrorHand
 * is set.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Arrow Prompt")]
public class TutorialArrowPrompt : MonoBehaviour
{
	public TutorialElement Origin;
	
	public string OriginID{
		get{return (Origin == null) ? "" : Origin.ElementID;}
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public bool Prompt(string originID){
		TutorialElement origin = null;
		
		TutorialElement[] list = (TutorialElement[])FindObjectsOfType(typeof(TutorialElement));
		foreach(TutorialElement elm in list){
			if(elm.ElementID == originID){
				origin = elm;
				break;
			}
		}
		
		if(origin == null){
			Origin = null;
			Debug.LogWarning("unknown tutorial element: "+originID);
			return false;
		}
		
		Origin = origin;
		// World z is set to the tutorial layer before parenting, so the local z kept below
		// preserves that depth.
		transform.position = new Vector3(origin.transform.position.x, origin.transform.position.y, Managers.ScreenMgr.TutorialLayer);
		
		transform.parent = origin.transform;
		transform.localPosition = new Vector3(0, 0, transform.localPosition.z);
		
		// PointingDown elements get a rotation about the z axis; all others reset to identity.
		if(origin.Orientation == TPromptOrientation.PointingDown){
			transform.localRotation = new Quaternion(0, 0, 180, 0);
		}else{
			transform.localRotation = Quaternion.identity;
		}
		
		if(origin.MirrorHand){
			transform.localScale = new Vector3(-1, 1, 1);
		}else{
			transform.localScale = Vector3.one;
		}
		return true;
	}
}
