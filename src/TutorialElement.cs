/*
 * Marks a scene object as a tutorial target with an ID. On Awake it subscribes to highlight and
 * deselect-all messages and starts deactivated; OnDestroy unsubscribes. A highlight message with a
 * matching ID shows the Highlight object and can reposition the tutorial message.
 * getScreenPosition converts the world position through targetCamera when one is set.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Element")]
public class TutorialElement : MonoBehaviour
{
	public string ElementID;
	public TPromptOrientation Orientation;
	public TutorialHighlight Highlight;
	public tk2dBaseSprite.Anchor MessagePosition = tk2dBaseSprite.Anchor.UpperCenter;
	public bool MirrorHand;
	public bool OverrideMessagePosition;
	public Vector2 MessageOffset;
	/// <summary>
	/// When null, the world position is used directly as the prompt position.
	/// </summary>
	public Camera targetCamera = null;
	public bool hiddenElement = false;
	
	void Awake(){
		Messenger<string>.AddListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);
		Messenger.AddListener("TUTORIAL_DESELECT_ALL", Deactivate);
		
		Deactivate();
	}
	
	void Start(){}
	
	/// <summary>
	/// Removing the listeners keeps the messenger from calling into destroyed elements.
	/// </summary>
	void OnDestroy(){
		Messenger<string>.RemoveListener("TUTORIAL_HIGHLIGHT_ELEMENT", OnHighlight);
		Messenger.RemoveListener("TUTORIAL_DESELECT_ALL", Deactivate);
	}
	
	void OnHighlight(string id){
		if(id == this.ElementID){
			Activate();
			// The message moves only when this element opts in with OverrideMessagePosition.
			if(OverrideMessagePosition){
				Managers.Tutorial.RepositionMessage(MessagePosition, MessageOffset);
			}
		}
	}
	
	public void Activate(){
		if(Highlight != null) Highlight.gameObject.SetActive(true);
	}
	
	public void Deactivate(){
		if(Highlight != null) Highlight.gameObject.SetActive(false);
	}
	
	public Vector3 getScreenPosition(){
		if(targetCamera == null){
			return this.gameObject.transform.position;
		}
		
		return Tyrant.Utils.ScreenUtil.getScreenPos(targetCamera, this.gameObject.transform.position, 0);
	}
}
