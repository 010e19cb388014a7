/*
 * Animates the camera between the world map and a raid. ToRaidView runs a coroutine that moves
 * over the target, zooms in under a look-at, loads and snaps the raid model, slides the raid UI in
 * and finally calls SpawnUI. ToMapView zooms back to the saved position and restores map control.
 * The static transitionProgress, recomputed from distance during the zoom, drives the fades in
 * Update and LateUpdate, and isInTransition keeps map input off throughout.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class RaidMapTransition : MonoBehaviour 
{
	/// <summary>
	/// Progress of the zoom from 0 to 1. Fades use it doubled, so the background reaches black at
	/// 0.5.
	/// </summary>
	public static float transitionProgress = 0;

	[SerializeField]
	private MapInputController mapInputController;

	[SerializeField]
	private MapController mapController;

	[SerializeField]
	private RaidMapController raidMapController;

	[SerializeField]
	private GuildWarHUD guildWarHUD;

	private Transform target;
	private MapCameraController mapCamera;
	[SerializeField]
	private GameObject raidUI;
	private tk2dCameraAnchor raidUIAnchor;

	[SerializeField]
	private tk2dSprite codexButton;
	[SerializeField]
	private NavigationBar navigationBar;

	[SerializeField]
	private iTween.EaseType easeType;

	[SerializeField]
	private Vector3 targetOffset;
	
	[SerializeField]
	private GameObject[] fadeOut;

	[SerializeField]
	private float zoomDuration = 1.5f;
	[SerializeField]
	private float buttonScaleNormalization = 1.0f;
	/// <summary>
	/// Saved at landing and restored on zoom-out, because Update pins BattleButton.ButtonScale to
	/// the normalization value for the rest of the fly-in.
	/// </summary>
	private float savedButtonScale = 1.0f;
	[SerializeField]
	private float snapDuration = 0.5f;

	private bool shouldUpdateButtonScale;

	[SerializeField]
	private Renderer mapBackground;
	[SerializeField]
	private Renderer[] fadeOutMapRegions;
	[SerializeField]
	private MapRegions mapRegions;

	private bool lookat;
	private bool _isInTransition;
	private float startDistance;

	private Vector3 startPosition;

	void Start()
	{
		this.mapCamera = this.GetComponent<MapCameraController>();
		this.raidUI.SetActive(false);
		this.raidUIAnchor = this.raidUI.GetComponent<tk2dCameraAnchor>();
	}

	/// <summary>
	/// Color is a struct, so the alpha is set on a copy that the caller must assign back.
	/// </summary>
	private Color SetAlpha(Color c, float alpha)
	{
		c.a = alpha;
		return c;
	}

	public Renderer floor { get; set;}

	/// <summary>
	/// The floor's alpha rises only to 0.1 during the zoom and is set to 1 once the fly-in ends.
	/// Objects in fadeOut go from opaque to clear as progress rises.
	/// </summary>
	void Update()
	{
		if (this.isInTransition)
		{
			if (this.shouldUpdateButtonScale)
			{
				BattleButton.ButtonScale = buttonScaleNormalization;
			}

			this.raidMapController.SelectionReticle.InterpolationTime = transitionProgress * 2;

			this.mapBackground.material.color = Color.Lerp(Color.white, Color.black, transitionProgress * 2);
			this.mapRegions.AlphaScalar = (1 - transitionProgress);

			if (this.floor != null) 
			{ 
				this.floor.material.color = SetAlpha(this.floor.material.color, transitionProgress * .1f); 
			}
			this.FadeOut(1.0f - transitionProgress);
		}
	}

	/// <summary>
	/// Includes inactive children, so hidden parts already match when they are shown later.
	/// </summary>
	private void FadeOut(float fade)
	{
		for (int i = 0; i < this.fadeOut.Length; ++i)
		{
			foreach(tk2dTextMesh m in this.fadeOut[i].GetComponentsInChildren<tk2dTextMesh>(true)) { m.color = SetAlpha(m.color, fade); }
			foreach(tk2dSprite s in this.fadeOut[i].GetComponentsInChildren<tk2dSprite>(true)) { s.color = SetAlpha(s.color, fade); }
			foreach(tk2dSlicedSprite s in this.fadeOut[i].GetComponentsInChildren<tk2dSlicedSprite>(true)) { s.color = SetAlpha(s.color, fade); }
			foreach(Image s in this.fadeOut[i].GetComponentsInChildren<Image>(true)) { s.color = SetAlpha(s.color, fade); }
			if (this.fadeOut[i].renderer != null) { this.fadeOut[i].renderer.material.color = SetAlpha(this.fadeOut[i].renderer.material.color, fade); }
		}
	}

	/// <summary>
	/// Button alpha is forced to 0 every frame outside a transition. During the zoom, progress is 1
	/// minus remaining distance over startDistance; a start of 10 with 4 remaining gives 0.6.
	/// </summary>
	void LateUpdate()
	{
		BattleButton.ButtonAlpha = 0;

		if (this.isInTransition)
		{
			if (lookat && this.target != null)
			{
				Quaternion temp = this.transform.rotation;
				this.transform.LookAt(this.target);
				this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, temp.y, temp.z);
				transitionProgress = 1.0f - (Vector3.Distance(target.position - this.targetOffset, this.transform.position) / this.startDistance);
			}

			BattleButton.ButtonAlpha = (this.isInTransition ? (transitionProgress * 2) : 0);
		}
	}

	private bool isInTransition
	{
		get { return this._isInTransition; }
		// Map input is disabled while a transition runs and re-enabled when it ends.
		set 
		{ 
			this._isInTransition = value;
			this.mapInputController.enabled = !value;
		}
	}

	public void ToRaidView(Transform t, bool immediate = false)
	{
		this.isInTransition = true;

		this.target = t;
		this.mapCamera.enabled = false;
		this.guildWarHUD.SlideOut();
		this.StartCoroutine(Coroutine_TransitionIn(immediate));
	}

	/// <summary>
	/// With immediate set, both moves are instant and the timed waits are skipped. The loops still
	/// wait for any iTween on this object to finish.
	/// </summary>
	private IEnumerator Coroutine_TransitionIn(bool immediate)
	{
		// First - Move to takeoff point over target.
		this.lookat = false;
		this.MoveToTakeoffPoint(new Vector3(this.target.position.x, this.target.position.y, this.transform.position.z), immediate?0.0f:0.3f);
		if (!immediate) { yield return new WaitForSeconds(0.3f); }

		// Second - Turn on look-at and move to landing.
		this.startPosition = this.transform.position;
		// Measured at the takeoff point, so progress starts near 0 there.
		this.startDistance = Vector3.Distance(target.position - this.targetOffset, this.transform.position);
		this.lookat = true;
		this.LandingSequence(this.target.position - this.targetOffset, immediate?0.0f:this.zoomDuration);
		this.raidMapController.InstantiateModel(this.target.parent);
		if (!immediate) { yield return new WaitForSeconds(this.zoomDuration); }
		while(GetComponents<iTween>().Length > 0) { yield return null; }

		// Third.
		this.CompleteIn();
		this.savedButtonScale = BattleButton.ButtonScale;
		this.shouldUpdateButtonScale = true;
		this.raidMapController.SnapTo(immediate?0.0f:this.snapDuration);
		this.raidMapController.InfoBox.MakeBlank();

		// Slide UI.
		float timer = 0.0f;
		float startPos = this.raidUIAnchor.AnchorOffsetPixels.x;
		// Slides the raid UI anchor to -250 pixels over snapDuration. Once timer reaches
		// snapDuration the lerp returns exactly -250 and the loop ends; CompleteOut resets it to
		// 250 for the next entry.
		while (this.raidUIAnchor.AnchorOffsetPixels.x > -250)
		{
			this.raidUIAnchor.AnchorOffsetPixels = new Vector2(Mathf.Lerp(startPos, -250, timer / this.snapDuration), this.raidUIAnchor.AnchorOffsetPixels.y);
			timer += Time.deltaTime;
			yield return null;
		}

		while(GetComponents<iTween>().Length > 0) { yield return null; }

		if ( this.floor != null) { this.floor.material.color = SetAlpha(this.floor.material.color, 1); }

		// Buttons and links are spawned only after landing and the slide, while input is still
		// off.
		this.raidMapController.SpawnUI();
		this.isInTransition = false;
		this.raidMapController.SelectionReticle.InterpolationTime = 0;
		
		this.FadeOut(0);
	}

	private void MoveToTakeoffPoint(Vector3 targetPosition, float duration)
	{
		if (duration > 0)
		{
			Hashtable settings = new Hashtable();
			settings.Add("position", targetPosition);
			settings.Add("time", duration);
			iTween.MoveTo(this.gameObject, settings);
		}
		else
		{
			this.gameObject.transform.position = targetPosition;
		}
	}

	private void LandingSequence(Vector3 targetPosition, float duration)
	{
		if (duration > 0)
		{
			Hashtable settings = new Hashtable();
			settings.Add("position", targetPosition);
			settings.Add("time", duration);
			settings.Add("easeType", this.easeType);
			iTween.MoveTo(this.gameObject, settings);
		}
		else
		{
			this.gameObject.transform.position = targetPosition;
		}
	}

	private void CompleteIn()
	{
		this.lookat = false;
		this.navigationBar.SetActionButtonIcon(0);
		this.raidUI.SetActive(true);
		this.raidUI.GetComponent<tk2dCameraAnchor>().AnchorCamera = Camera.main;
		this.raidMapController.SelectionReticle.InterpolationTime = 0;
	}
	
	public void ToMapView(Transform t)
	{
		this.target = t;
		this.StartCoroutine(Coroutine_TransitionOut());
	}

	/// <summary>
	/// Progress is set to 1 and one frame is yielded, so Update applies the fully-in state before
	/// the camera is placed at the landing point and aimed at the target.
	/// </summary>
	private IEnumerator Coroutine_TransitionOut()
	{
		this.isInTransition = true;
		this.shouldUpdateButtonScale = false;
		BattleButton.ButtonScale = this.savedButtonScale;
		transitionProgress = 1;
		yield return null;

		this.lookat = true;
		this.transform.position = this.target.transform.position - targetOffset;
		Quaternion temp = this.transform.rotation;
		this.transform.LookAt(this.target);
		this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, temp.y, temp.z);
		this.raidUI.SetActive(false);
		this.ZoomOut();
	}

	private void ZoomOut()
	{
		this.mapController.ResetSelectionReticle();

		Hashtable settings = new Hashtable();
		// This is the position saved just before the landing move, so the zoom-out retraces it.
		settings.Add("position", this.startPosition);
		settings.Add("time", this.zoomDuration);
		settings.Add("easeType", this.easeType);
		settings.Add("oncomplete", new System.Action(()=>{ this.CompleteOut(); }));
		iTween.MoveTo(this.gameObject, settings);
	}

	/// <summary>
	/// Hands the camera back to MapCameraController with zoom ratio adjustment on. The target is
	/// cleared so LateUpdate stops aiming.
	/// </summary>
	private void CompleteOut()
	{
		this.target = null;
		this.mapCamera.enableZoomRatioAdjustment = true;
		this.mapCamera.enabled = true;
		this.isInTransition = false;
		this.transform.rotation = Quaternion.identity;
		this.raidUIAnchor.AnchorOffsetPixels = new Vector2( 250, this.raidUIAnchor.AnchorOffsetPixels.y);
		this.navigationBar.SetActionButtonIcon(1);
		this.guildWarHUD.SlideIn();
	}
}
