/*
 * Confirmation dialog for turning tutorials off. Yes writes -1 to the player's TutorialSetting,
 * and No asks the tutorial manager to update. Each plays its own sound and then closes the dialog,
 * which moves it offscreen and destroys it. Show anchors it to the scene's tk2dCamera at the
 * tutorial layer.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Tutorial/Tutorial Confirm Disable")]
public class TutorialConfirmDisable : MonoBehaviour
{
	public AudioClip YesTappedSound;
	public AudioClip NoTappedSound;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void YesTapped()
	{
		Managers.Audio.PlaySound(YesTappedSound);
		Managers.Player.TutorialSetting = -1;
		
		ClosePopup();
	}
	
	public void NoTapped()
	{
		Managers.Audio.PlaySound(NoTappedSound);
		// No leaves TutorialSetting unchanged.
		Managers.Tutorial.UpdateTutorial();
		
		ClosePopup();
	}
	
	public virtual void OpenPopup () {
		Show();
	}
	
	public virtual void ClosePopup () {
		Hide ();
		DestroyObject(gameObject);
	}
	
	private void Show(){
		// Adds a centered camera anchor only if none exists, so an anchor already on the object
		// keeps its own point.
		tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if(cameraAnchor == null){
			cameraAnchor = gameObject.AddComponent<tk2dCameraAnchor>();
			cameraAnchor.AnchorPoint = tk2dBaseSprite.Anchor.MiddleCenter;
		}
		
		// Uses the first tk2dCamera found in the scene.
		tk2dCamera c = (tk2dCamera)FindObjectOfType (typeof(tk2dCamera));
		cameraAnchor.AnchorCamera = c.camera;
		cameraAnchor.enabled = true;
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, Managers.ScreenMgr.TutorialLayer);
	}
	
	private void Hide(){
		tk2dCameraAnchor cameraAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
		if(cameraAnchor != null) cameraAnchor.enabled = false;
		// Moves the dialog to x -1000 so it is offscreen even before the destroy takes effect.
		gameObject.transform.position = new Vector3(-1000, 0, gameObject.transform.position.z);
	}
}
