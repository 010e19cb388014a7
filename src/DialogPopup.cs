/*
 * Plays a queue of speech lines in a portrait dialog. loadLines stores the queue and a completion
 * callback, then pops the first line when forced or when on the combat, base or map screen.
 * popLine takes lines one at a time: it slides the container in when the speaker changes,
 * broadcasts animation, camera and music messages, sets a skill or icon badge and passes the text
 * to LoadDialog. A tap fades the text out and the fader calls popLine back, and an empty queue
 * closes the popup. While the popup is enabled, the CinematicElement objects found in the scene
 * are hidden.
 */
using System.Collections.Generic;
using DorvaDex;
using UnityEngine;
using System.Collections;

public class DialogPopup : MonoBehaviour {
	public tk2dSprite PortraitImage;
	public Transform frame;
	public tk2dTextMesh allyText;
	public tk2dTextMesh enemyText;
	public FadeChildren fader;
	public GameObject container;

	public tk2dSprite skillIcon;
	public tk2dTextMesh skillLabel;

	public tk2dBaseSprite shadow;
	public FadeChildren shadowFader;

	public Transform dialogTransform;
	
	protected string character;
	
	protected string DEFAULT_PORTRAIT = "elia";
	
	protected bool isTutorial = false;
	protected List<MissionSpeechLine> lines;
	protected MissionSpeechLine currentLine;
	
	/// <summary>
	/// Seconds left before the next line is popped automatically; while this is positive, popLine
	/// refuses to advance.
	/// </summary>
	protected float waitDelay;
	
	/// <summary>
	/// Set by onTapped so further taps are ignored until popLine runs and clears it.
	/// </summary>
	protected bool fading;

	protected Vector3 centerLocation;

	/// <summary>
	/// The scene objects hidden on enable; null means this popup is not currently hiding any.
	/// </summary>
	protected CinematicElement[] cinematicElements;

	private System.Action onLinesComplete;
	
	private void Start () {
		// The popup starts hidden.
		gameObject.SetActive(false);
	}
	
	protected void Awake() {
		this.centerLocation = this.transform.localPosition;
	}
	
	protected void Update() {
		// Counts the wait down by frame time and pops the next line once it reaches zero or below;
		// for example, a Wait of 1.5 at 60 fps fires after about 90 frames.
		if(waitDelay > 0.0f) {
			waitDelay -= Time.deltaTime;
			
			if(waitDelay <= 0.0f) {
				this.popLine();	
			}
		}
	}
	void OnEnable() {
		this.hideCinematicElements();
	}	
	
	void OnDisable() {
		this.showCinematicElements();
	}
	
	public void OpenPopup() {
		this.showShadow();
		gameObject.SetActive(true);
	}
	
	public void CloseTutorial() {
		if(isTutorial) {
			ClosePopup();
		}
	}
	
	public void ClosePopup() {
		// The completion callback is cleared after firing, so it runs at most once per loadLines
		// call.
		if(onLinesComplete != null)
		{
			onLinesComplete();
			onLinesComplete = null;
		}
		// Clearing the character makes the next line count as a new speaker, so it slides in.
		this.character = null;
		gameObject.SetActive(false);
	}
	
	private bool isValidDialogScreen() {
		switch(Managers.ScreenMgr.CurrentScreen) {
		case TScreen.Combat:
		case TScreen.Base:
		case TScreen.Map:
			return true;
		}
		
		return false;
	}
	
	public void onScreenLoaded() {
		// Lines loaded while on another screen start here, once a dialog screen loads and the
		// popup is not already active.
		if(this.isValidDialogScreen() && !gameObject.activeInHierarchy ) {
			this.popLine();
		}
	}
	
	public bool isOpen() {
		return gameObject.activeSelf;
	}
	
	// Directs the dialog popup to open and close itself at it's leisure.
	public void loadLines(List<MissionSpeechLine> lines, bool force = false, System.Action callback = null) {
		// The list is kept by reference, and lines are removed from it as they play.
		this.lines = lines;
		this.onLinesComplete = callback;

		if(force || isValidDialogScreen()) {
			this.popLine();
		}
	}
	
	protected void popLine() {
		if(waitDelay > 0.0f) {
			return; // We're waiting!
		}
		
		// Close if we're done.
		if(lines == null || lines.Count <= 0) {
			ClosePopup();
			// Running out of lines also confirms the current tutorial step.
			Managers.Tutorial.ConfirmMessage();
			return;
		}
		
		// The callback left by a tap is cleared before fading in; otherwise the fade-in's
		// completion would call popLine again.
		this.fader.setCallback(null, null);
		this.fader.fade(0.0f, 1.0f, 0.25f, false);

		this.fading = false;

		this.currentLine = this.lines[0];
		this.lines.RemoveAt(0);
		
		// On a change of speaker, the container snaps 1000 units to the side for that speaker and
		// tweens back to the origin while the dialog scales up from 0.3.
		if(currentLine.CommanderID != this.character) {
			iTween.Stop(container.gameObject);
			this.container.transform.localPosition = new Vector3(this.getTransitionOffset(), 0.0f, 0.0f);
			
			Hashtable settings = new Hashtable();
			settings.Add("time", 0.15f);
			settings.Add("position", Vector3.zero);
			settings.Add("islocal", true);

			iTween.MoveTo(container.gameObject, settings);
			this.dialogTransform.localScale = 0.3f * Vector3.one;
			iTween.ScaleTo(this.dialogTransform.gameObject, Vector3.one, 0.5f );
		}

		// A negative animation or camera value, or a music value of zero, means that message is
		// not broadcast.
		if (currentLine.PlayAnimation >= 0)
		{
			Messenger<int>.Broadcast("PLAY_ANIMATION", currentLine.PlayAnimation);
		}

		if (currentLine.CameraPosition >= 0)
		{
			Messenger<int>.Broadcast("MOVE_CAMERA", currentLine.CameraPosition);
		}

		if (currentLine.PlayMusic != 0)
		{
			Messenger<int>.Broadcast("PLAY_MUSIC", currentLine.PlayMusic);
		}

		if (!string.IsNullOrEmpty(currentLine.Skill))
		{
			skillIcon.gameObject.SetActive(true);
			// The sprite name for a skill icon is the card manager's icon name with " 1" appended.
			Managers.Sprite.SwapSprite(skillIcon, TSprite.UI, Managers.Card.getSkillIcon(currentLine.Skill) + " 1" );
			skillLabel.text = Managers.Card.getSkillName(currentLine.Skill);
		}
		else if (!string.IsNullOrEmpty(currentLine.Icon))
		{
			skillIcon.gameObject.SetActive(true);
			Managers.Sprite.SwapSprite(skillIcon, TSprite.UI, currentLine.Icon );
			skillLabel.text = currentLine.IconName;
		}
		else
		{
			skillIcon.gameObject.SetActive(false);
		}
		
		//If it's a navigate command, we do it
		switch(currentLine.Navigate){
			// A Navigate value of 1 closes the dialog and goes to the map without showing this
			// line's text; any other value falls through.
			default:
				break;
			case 1:
				ClosePopup();
				Managers.ScreenMgr.NavigateTo(TScreen.Map, false, string.Empty);
				return;
		}
		
		// Check for a speech delay
		if(currentLine.Wait > 0){
			waitDelay = currentLine.Wait;	
		}
		
		this.LoadDialog(currentLine.CommanderID, currentLine.Speech, currentLine.isEnemy);
	}
	
	// Loads the tutorial and sets it to open automatically
	public void loadTutorial(List<MissionSpeechLine> messages, bool requiresConfirm) {
		this.loadLines(messages);
		// currentLine is cleared after loading, so the next slide out uses the negative, ally-side
		// offset.
		this.currentLine = null;
		
		// This flag is set after loadLines because LoadDialog clears it; the next LoadDialog
		// clears it again, so CloseTutorial acts only until another line is shown.
		this.isTutorial = true;
	}
	
	private void hideShadow() {
		// Fades the shadow from its current alpha to zero and deactivates it, but skips this when
		// the shadow is already transparent.
		if(this.shadow.color.a > 0.0f) {
			iTween.Stop(this.shadowFader.gameObject);
			this.shadowFader.fade(this.shadow.color.a, 0.0f, 0.15f, true);
		}
	}
	
	private void showShadow() {
		iTween.Stop(this.shadowFader.gameObject);
		this.shadowFader.gameObject.SetActive(true);
		
		// The fade starts from whatever alpha the shadow has, so repeated calls don't flash it
		// back to zero before rising to 0.75.
		this.shadowFader.fade(this.shadow.color.a, 0.75f, 0.25f, false);
	}
	
	public void LoadDialog(string portrait, string text, bool isEnemy = false) {
		// A dialog loaded here stops counting as a tutorial, so CloseTutorial won't close it.
		this.isTutorial = false;

		allyText.gameObject.SetActive(false);
		enemyText.gameObject.SetActive(false);

		// Empty text hides the portrait, frame and shadow, but the speaker is still recorded and
		// the popup still opens.
		if(!string.IsNullOrEmpty(text)) {
			tk2dSprite image;
			
			if(isEnemy) {
				image = this.PortraitImage;
				enemyText.gameObject.SetActive(true);
				enemyText.text = text;
				// Enemy lines mirror the frame horizontally with a negative X scale; both sides
				// use the same portrait sprite.
				this.frame.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			} else {
				image = this.PortraitImage;	
				allyText.gameObject.SetActive(true);
				allyText.text = text;
				
				this.frame.localScale = Vector3.one;
			}
			
			if(!string.IsNullOrEmpty(portrait)) {
				Managers.Sprite.SwapSprite(image, TSprite.UI, portrait);
			}
			
			this.showShadow();
			this.PortraitImage.gameObject.SetActive(true);
			this.frame.gameObject.SetActive(true);
			
			Managers.Audio.PlaySound("dialog");
			
		} else {
			this.hideShadow();
			this.PortraitImage.gameObject.SetActive(false);
			this.frame.gameObject.SetActive(false);
		}
		
		// Resizes after the content changes, so an attached FitToScreen still matches the camera.
		FitToScreen fitter = this.GetComponent<FitToScreen>();
		if(fitter != null) {
			fitter.Resize();
		}
		
		character = portrait;
		
		if(!gameObject.activeSelf) {
			this.OpenPopup();
		}
	}

	protected float getTransitionOffset() {
		
		// Ally lines, or no current line, use an X offset of -1000; enemy lines use +1000.
		if(this.currentLine == null || !this.currentLine.isEnemy) {
			return -1000.0f;
		} else {
			return 1000.0f;
		}
	}

	public void onTapped() {
		if(this.fading) {
			return;
		}

		this.fading = true;


		// The fade-out calls popLine on completion, which advances the queue and clears the fading
		// flag.
		this.fader.setCallback(this.gameObject, "popLine");
		this.fader.fade(1.0f, 0.0f, 0.15f, false);

		// The container slides out when the queue is empty or the next speaker differs; with the
		// same speaker it stays in place.
		if(lines.Count <= 0 || lines[0].CommanderID != this.character) {
			Hashtable settings = new Hashtable();
			settings.Add("time", 0.15f);
			settings.Add("position", new Vector3(this.getTransitionOffset(), 0.0f, 0.0f));
			settings.Add("islocal", true);
			
			iTween.MoveTo(container.gameObject, settings);
		}

		// On the last line, the shadow fades and the completion callback fires here; the popLine
		// that follows then closes the popup without calling the callback again.
		if(this.lines.Count <= 0) {
			this.hideShadow();
			
			if(this.onLinesComplete != null)
			{
				this.onLinesComplete();
				this.onLinesComplete = null;
			}
		}
	}

	private void hideCinematicElements() {
		// Only the first enable collects the elements; the stored array prevents a second search
		// until showCinematicElements clears it.
		if(this.cinematicElements != null) {
			return;
		}

		// FindObjectsOfType returns only active objects, and the ones hidden here stay in the
		// array so OnDisable can reactivate exactly these.
		this.cinematicElements = (CinematicElement[])FindObjectsOfType(typeof(CinematicElement));
		if(this.cinematicElements != null) {
			foreach(CinematicElement element in this.cinematicElements) {
				element.gameObject.SetActive(false);
			}
		}
	}

	private void showCinematicElements() {
		if(this.cinematicElements == null) {
			return;
		}

		if(this.cinematicElements != null) {
			foreach(CinematicElement element in this.cinematicElements) {
				// Elements destroyed while hidden compare equal to null and are skipped.
				if(element != null) {
					element.gameObject.SetActive(true);
				}
			}
			// Cleared so that the next enable searches the scene again.
			this.cinematicElements = null;
		}
	}
	
}
